namespace Belnero.Shared.Request.User;

public class RequestSwitchCurrentCompany
{
    public long CompanyId { get; set; }
}
