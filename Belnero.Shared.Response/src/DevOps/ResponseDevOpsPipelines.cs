namespace Belnero.Shared.Response.DevOps;

public sealed class ResponseDevOpsPipeline
{
    public string Name { get; set; } = string.Empty;
    public string FileName { get; set; } = string.Empty;
    public string Path { get; set; } = string.Empty;
    public string? WebUrl { get; set; }
}

public sealed class ResponseDevOpsPipelineRun
{
    public long Id { get; set; }
    public string Status { get; set; } = string.Empty;
    public string? WebUrl { get; set; }
    public DateTimeOffset CreatedAt { get; set; }
    public DateTimeOffset? UpdatedAt { get; set; }
    public string WorkflowId { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string CommitSha { get; set; } = string.Empty;
    public string CorrelationId { get; set; } = string.Empty;
    public string? Event { get; set; }
    public string? Reference { get; set; }
}

public sealed class ResponseDevOpsPipelineRunLog
{
    public long RunId { get; set; }
    public string Content { get; set; } = string.Empty;
}

public sealed class ResponseDevOpsPipelineAgent
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string Status { get; set; } = string.Empty;
    public string? Version { get; set; }
    public bool Ephemeral { get; set; }
    public IList<string> Labels { get; set; } = [];
}

public sealed class ResponseDevOpsPipelineArtifact
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public long SizeInBytes { get; set; }
    public long? RunId { get; set; }
    public bool Expired { get; set; }
    public DateTimeOffset? CreatedAt { get; set; }
    public DateTimeOffset? ExpiresAt { get; set; }
}

public sealed class ResponseDevOpsDeploymentAgent
{
    public long Id { get; set; }
    public long RepositoryId { get; set; }
    public long? ExternalRunnerId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string Environment { get; set; } = string.Empty;
    public bool Enabled { get; set; }
    public bool Ephemeral { get; set; }
    public int Capacity { get; set; }
    public string Labels { get; set; } = string.Empty;
    public string SourceType { get; set; } = string.Empty;
    public string SourceHost { get; set; } = string.Empty;
    public int SourcePort { get; set; }
    public string SourcePath { get; set; } = string.Empty;
    public string DeploymentProtocol { get; set; } = string.Empty;
    public string DeploymentHost { get; set; } = string.Empty;
    public int DeploymentPort { get; set; }
    public string DeploymentPath { get; set; } = string.Empty;
    public string DeploymentUsername { get; set; } = string.Empty;
    public string AuthenticationType { get; set; } = string.Empty;
    public string CredentialReference { get; set; } = string.Empty;
    public string? HealthCheckUrl { get; set; }
    public DateTimeOffset UpdatedAt { get; set; }
    public bool Configured { get; set; }
    public string Status { get; set; } = string.Empty;
    public string? Version { get; set; }
}

public sealed class ResponseDevOpsDeploymentAgentSave
{
    public ResponseDevOpsDeploymentAgent Agent { get; set; } = new();
    public string? RunnerUuid { get; set; }
    public string? RegistrationToken { get; set; }
    public string? ForgejoUrl { get; set; }
}

public sealed class ResponseDevOpsPipelineExecution
{
    public ResponseDevOpsOperation Operation { get; set; } = new();
    public ResponseDevOpsRelease Release { get; set; } = new();
}
