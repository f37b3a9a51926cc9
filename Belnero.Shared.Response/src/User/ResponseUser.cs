/*
 * Full user payload made of scalar identity fields and an address, document and current company,
 * each given both as an id and as an optional nested object. It also carries nullable lists of
 * roles, menus, emails, companies and phones.
 */
using Belnero.Shared.Response.Address;
using Belnero.Shared.Response.Company;
using Belnero.Shared.Response.Document;
using Belnero.Shared.Response.Menu;
using Belnero.Shared.Response.Role;

namespace Belnero.Shared.Response.User;

public class ResponseUser
{
    public long Id { get; set; }
    public bool Active { get; set; }
    public int ContextVersion { get; set; }
    public DateTimeOffset RegisterDate { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public Guid UserIdentifier { get; set; }
    public long? IdAddress { get; set; }
    public ResponseAddress? Address { get; set; }
    public long? IdDocument { get; set; }
    public ResponseDocument? Document { get; set; }
    public long? CurrentCompanyId { get; set; }
    public ResponseCompany? CurrentCompany { get; set; }
    public long? JobId { get; set; }
    public long? ReportsToUserId { get; set; }
    /// <summary>
    /// Unlike the board types, these lists have no initializer. They stay null until filled, so
    /// readers must check for null.
    /// </summary>
    public List<ResponseRole>? Roles { get; set; }
    public List<ResponseMenu>? Menus { get; set; }
    public List<ResponseEmail>? Emails { get; set; }
    public List<ResponseCompany>? Companies { get; set; }
    public List<ResponsePhone>? Phones { get; set; }
    public string? Token { get; set; }
}
