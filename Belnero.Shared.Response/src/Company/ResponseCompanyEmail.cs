using Belnero.Shared.Response.User;

namespace Belnero.Shared.Response.Company;

public class ResponseCompanyEmail
{
    public long CompanyId { get; set; }
    public long EmailId { get; set; }
    public ResponseEmail? Email { get; set; }
    public string? EmailType { get; set; }
}
