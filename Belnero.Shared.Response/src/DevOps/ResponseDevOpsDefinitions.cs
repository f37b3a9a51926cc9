namespace Belnero.Shared.Response.DevOps;

public sealed class ResponseDevOpsPipelineVariable
{
    public string Name { get; set; } = string.Empty;
    public string? Value { get; set; }
    public string Scope { get; set; } = string.Empty;
    public bool IsSecret { get; set; }
    public bool HasValue { get; set; }
    public bool AllowOverride { get; set; }
}

public sealed class ResponseDevOpsPipelineDefinition
{
    public long Id { get; set; }
    public long RepositoryId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string WorkflowFileName { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string DefaultReference { get; set; } = string.Empty;
    public bool Enabled { get; set; }
    public int Revision { get; set; }
    public DateTimeOffset UpdatedAt { get; set; }
    public IList<ResponseDevOpsPipelineVariable> Variables { get; set; } = [];
}

public sealed class ResponseDevOpsReleaseDefinition
{
    public long Id { get; set; }
    public long RepositoryId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public long? PipelineDefinitionId { get; set; }
    public string WorkflowFileName { get; set; } = string.Empty;
    public string DefaultReference { get; set; } = string.Empty;
    public bool Enabled { get; set; }
    public int Revision { get; set; }
    public DateTimeOffset UpdatedAt { get; set; }
    public IList<ResponseDevOpsPipelineVariable> Variables { get; set; } = [];
    public IList<ResponseDevOpsReleaseStage> Stages { get; set; } = [];
}

public sealed class ResponseDevOpsReleaseStage
{
    public string Name { get; set; } = string.Empty;
    public string Environment { get; set; } = string.Empty;
    public string Component { get; set; } = string.Empty;
    public string WorkflowFileName { get; set; } = string.Empty;
    public int Order { get; set; }
    public long? DeploymentAgentId { get; set; }
    public bool Enabled { get; set; }
    public bool RequiresApproval { get; set; }
    public IList<ResponseDevOpsPipelineVariable> Variables { get; set; } = [];
    public IList<ResponseDevOpsReleaseTask> Tasks { get; set; } = [];
}

public sealed class ResponseDevOpsReleaseTask
{
    public string Name { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public bool Enabled { get; set; }
    public int Order { get; set; }
    public IDictionary<string, string> Inputs { get; set; } = new Dictionary<string, string>();
}

public sealed class ResponseDevOpsReleaseStageStatus
{
    public string Name { get; set; } = string.Empty;
    public string Environment { get; set; } = string.Empty;
    public string Component { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public bool RequiresApproval { get; set; }
    public long? PipelineRunId { get; set; }
    public string? PipelineRunUrl { get; set; }
    public DateTimeOffset? UpdatedAt { get; set; }
    public string? WarningMessage { get; set; }
}

public sealed class ResponseDevOpsRelease
{
    public long Id { get; set; }
    public long ReleaseDefinitionId { get; set; }
    public int Number { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string Status { get; set; } = string.Empty;
    public string SourceReference { get; set; } = string.Empty;
    public string? SourceCommitSha { get; set; }
    public DateTimeOffset CreatedAt { get; set; }
    public DateTimeOffset UpdatedAt { get; set; }
    public string RequestedBy { get; set; } = string.Empty;
    public IList<ResponseDevOpsReleaseStageStatus> Stages { get; set; } = [];
}
