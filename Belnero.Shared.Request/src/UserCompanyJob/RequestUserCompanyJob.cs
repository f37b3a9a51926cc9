using Belnero.Shared.Request.Company;
using Belnero.Shared.Request.Job;
using Belnero.Shared.Request.User;

namespace Belnero.Shared.Request.UserCompanyJob;

public class RequestUserCompanyJob
{
    public long UserId { get; set; }
    public RequestUser? User { get; set; }
    public long CompanyId { get; set; }
    public RequestCompany? Company { get; set; }
    public long JobId { get; set; } = 1;
    public RequestJob? Job { get; set; }
}
