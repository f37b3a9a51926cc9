namespace Belnero.Shared.Response.DevOps;

public sealed class ResponseDevOpsRepositoryBoard
{
    public ResponseDevOpsProviderStatus Provider { get; set; } = new();
    public IList<ResponseDevOpsRepository> Repositories { get; set; } = [];
}

public sealed class ResponseDevOpsProviderStatus
{
    public string Provider { get; set; } = string.Empty;
    public bool Configured { get; set; }
    public string? BaseUrl { get; set; }
    public string? Owner { get; set; }
    public string OwnerKind { get; set; } = string.Empty;
}

public sealed class ResponseDevOpsRepository
{
    public long Id { get; set; }
    public string Provider { get; set; } = string.Empty;
    public long ExternalId { get; set; }
    public string Owner { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string FullName { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string DefaultBranch { get; set; } = string.Empty;
    public string? WebUrl { get; set; }
    public string? CloneUrl { get; set; }
    public string? SshUrl { get; set; }
    public bool IsPrivate { get; set; }
    public DateTimeOffset? LastSynchronizedAt { get; set; }
    public ResponseDevOpsRepositoryPermissions Permissions { get; set; } = new();
}

public sealed class ResponseDevOpsRepositoryPermissions
{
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
}

public sealed class ResponseDevOpsOperation
{
    public string Message { get; set; } = string.Empty;
}
