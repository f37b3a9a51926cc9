namespace Belnero.Shared.Response.DevOps;

public sealed class ResponseDevOpsAccessBoard
{
    public IList<ResponseDevOpsRepository> Repositories { get; set; } = [];
    public IList<ResponseDevOpsAccessUser> Users { get; set; } = [];
    public IList<ResponseDevOpsRepositoryAccess> Assignments { get; set; } = [];
}

public sealed class ResponseDevOpsAccessUser
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string Initials { get; set; } = string.Empty;
    public bool Active { get; set; }
    public List<string> Roles { get; set; } = [];
}

public sealed class ResponseDevOpsRepositoryAccess
{
    public long Id { get; set; }
    public long RepositoryId { get; set; }
    public long UserId { get; set; }
    public string AccessProfile { get; set; } = string.Empty;
    public bool CanView { get; set; }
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
    public DateTimeOffset UpdatedAt { get; set; }
    public string RepositoryName { get; set; } = string.Empty;
    public string UserName { get; set; } = string.Empty;
    public string UserEmail { get; set; } = string.Empty;
}
