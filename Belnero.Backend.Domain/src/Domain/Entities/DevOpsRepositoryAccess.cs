/*
 * Grants one user access to one repository of a company, as a profile name plus one flag per
 * capability. AccessProfile starts as Reader and only CanView starts true, while every other flag
 * starts false. The response mapping skips RepositoryName, UserName and UserEmail, so those fields
 * are not copied from this entity.
 */
using Belnero.Shared.Request.DevOps;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestSaveDevOpsRepositoryAccess))]
[MapTo(typeof(ResponseDevOpsRepositoryAccess), Ignore = [nameof(ResponseDevOpsRepositoryAccess.RepositoryName), nameof(ResponseDevOpsRepositoryAccess.UserName), nameof(ResponseDevOpsRepositoryAccess.UserEmail)])]
public sealed class DevOpsRepositoryAccess : BaseEntity
{
    public long CompanyId { get; set; }
    public long RepositoryId { get; set; }
    public DevOpsRepository Repository { get; set; } = null!;
    public long UserId { get; set; }
    public User User { get; set; } = null!;
    /// <summary>
    /// The profile name and the flags are stored independently; nothing in this class keeps them
    /// consistent.
    /// </summary>
    public string AccessProfile { get; set; } = "Reader";
    public bool CanView { get; set; } = true;
    public bool CanContribute { get; set; }
    public bool CanCreateBranch { get; set; }
    public bool CanCreatePullRequest { get; set; }
    public bool CanApprovePullRequest { get; set; }
    public bool CanManageRepository { get; set; }
    public bool CanViewPipelines { get; set; }
    public bool CanRunPipeline { get; set; }
    public bool CanDeploy { get; set; }
    public bool CanApproveDeployments { get; set; }
    public bool CanManageAgents { get; set; }
    public DateTimeOffset UpdatedAt { get; set; } = DateTimeOffset.UtcNow;
}
