using Belnero.Shared.Response.User;

namespace Belnero.Shared.Response.Company;

public class ResponseCompanyPhone
{
    public long CompanyId { get; set; }
    public long PhoneId { get; set; }
    public ResponsePhone? Phone { get; set; }
    public string? PhoneType { get; set; }
}
