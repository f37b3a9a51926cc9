using Belnero.Shared.Response.Company;
using Belnero.Shared.Request.Company;

namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Vínculo entre uma empresa e um telefone reaproveitável.
/// </summary>
[MapFrom(typeof(RequestCompanyPhone))]
[MapTo(typeof(ResponseCompanyPhone))]
public class CompanyPhone
{
    /// <summary>
    /// Composite link between a company and a phone row that can be reused elsewhere.
    /// </summary>
    public long CompanyId { get; set; }
    public Company Company { get; set; }
    public long PhoneId { get; set; }
    public Phone Phone { get; set; }
    /// <summary>
    /// Free-text label telling which kind of phone this is.
    /// </summary>
    public string? PhoneType { get; set; }
}
