/*
 * Join row placing a user in a company with a job, mapped to and from its request and response
 * types.
 */
using Belnero.Shared.Request.UserCompanyJob;
using Belnero.Shared.Response.UserCompanyJob;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestUserCompanyJob))]
[MapTo(typeof(ResponseUserCompanyJob))]
public class UserCompanyJob
{
    public long UserId { get; set; }
    public User User { get; set; } = null!;

    public long CompanyId { get; set; }
    public Company Company { get; set; } = null!;

    /// <summary>
    /// Starts at 1 rather than 0 on a new instance, so a row saved without a job keeps that id.
    /// </summary>
    public long JobId { get; set; } = 1;
    public Job Job { get; set; } = null!;

}
