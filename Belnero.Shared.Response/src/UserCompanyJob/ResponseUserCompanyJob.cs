/*
 * Joins one user, company and job by required ids; each id is paired with a nullable nested object
 * that may be left unset.
 */
using Belnero.Shared.Response.Company;
using Belnero.Shared.Response.Job;
using Belnero.Shared.Response.User;

namespace Belnero.Shared.Response.UserCompanyJob;

public class ResponseUserCompanyJob
{
    public long UserId { get; set; }
    public ResponseUser? User { get; set; }
    public long CompanyId { get; set; }
    public ResponseCompany? Company { get; set; }
    public long JobId { get; set; }
    public ResponseJob? Job { get; set; }
}
