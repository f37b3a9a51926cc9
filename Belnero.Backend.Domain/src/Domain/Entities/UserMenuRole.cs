/*
 * Links a menu to a role inside one company, keyed by company, menu and role ids.
 */
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Response.Menu;

namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Both mappings name Role to be ignored, so only RoleId carries the role.
/// </summary>
[MapFrom(typeof(RequestUserMenuRole),Ignore = new[] { "Role" })]
[MapTo(typeof(ResponseUserMenuRole),Ignore = new[] { "Role" })]
public class UserMenuRole
{
    public long CompanyId { get; set; }
    public Company Company { get; set; } = null!;

    public long MenuId { get; set; }
    public Menu Menu { get; set; } = null!;

    public long RoleId { get; set; }
    public Role Role { get; set; } = null!;
}
