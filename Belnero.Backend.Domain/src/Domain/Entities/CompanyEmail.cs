using Belnero.Shared.Response.Company;
using Belnero.Shared.Request.Company;

namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Vínculo entre uma empresa e um e-mail reaproveitável.
/// </summary>
[MapFrom(typeof(RequestCompanyEmail))]
[MapTo(typeof(ResponseCompanyEmail))]
public class CompanyEmail
{
    /// <summary>
    /// Composite link between a company and an email; the same Email row can also be linked to
    /// users.
    /// </summary>
    public long CompanyId { get; set; }
    public Company Company { get; set; }
    public long EmailId { get; set; }
    public Email Email { get; set; }
    /// <summary>
    /// Free-text label for the email's role, such as billing or support.
    /// </summary>
    public string? EmailType { get; set; }
}
