/*
 * Immutable positional records for data read from a git hosting provider, covering repository
 * content and history, pull requests, tags, and pipeline workflows, runs, logs, agents and
 * artifacts. Every member is set once through the constructor, and only the nullable ones may be
 * null.
 */
namespace Belnero.Backend.Domain.Models.DevOps;

public sealed record GitProviderStatus(string Provider, bool Configured, string? BaseUrl, string? Owner, string OwnerKind);

public sealed record GitProviderRepository(long ExternalId, string Owner, string Name, string FullName, string? Description,
    string DefaultBranch, string? WebUrl, string? CloneUrl, string? SshUrl, bool IsPrivate);

public sealed record GitTreeEntry(string Name, string Path, string Type, string Sha, long? Size, string? DownloadUrl, string? WebUrl);

public sealed record GitFileContent(string Name, string Path, string Sha, long Size, string Content, string? DownloadUrl, string? WebUrl);

public sealed record GitCommitSummary(string Sha, string Message, string AuthorName, string AuthorEmail, DateTimeOffset? AuthoredAt, string? WebUrl);

public sealed record GitBranchSummary(string Name, string CommitSha, bool IsDefault, bool IsProtected, DateTimeOffset? CommittedAt);

public sealed record GitPullRequestSummary(long Number, string Title, string? Description, string State, string SourceBranch, string TargetBranch,
    string Author, bool Merged, bool Mergeable, string? WebUrl, DateTimeOffset? CreatedAt, DateTimeOffset? UpdatedAt);

public sealed record GitTagSummary(string Name, string CommitSha, string? Message);

public sealed record GitPipelineWorkflow(string Name, string FileName, string Path, string? WebUrl);

/// <summary>
/// Id is numeric while WorkflowId is a string, and CreatedAt is the only required time.
/// </summary>
public sealed record GitPipelineRun(long Id, string Status, string? WebUrl, DateTimeOffset CreatedAt, DateTimeOffset? UpdatedAt, string WorkflowId,
    string Title, string CommitSha, string CorrelationId, string? Event, string? Reference);

public sealed record GitPipelineRunLog(long RunId, string Content);

/// <summary>
/// Labels is a read-only view; the mapping to the response copies it into a new list.
/// </summary>
public sealed record GitPipelineAgent(long Id, string Name, string? Description, string Status, string? Version, bool Ephemeral, IReadOnlyList<string> Labels);

public sealed record GitPipelineAgentRegistration(long Id, string? Uuid, string Token);

public sealed record GitPipelineArtifact(long Id, string Name, long SizeInBytes, long? RunId, bool Expired, DateTimeOffset? CreatedAt, DateTimeOffset? ExpiresAt);

/// <summary>
/// The whole archive is held in memory as one byte array; record equality compares that array by
/// reference, so two archives with equal bytes are not equal.
/// </summary>
public sealed record GitPipelineArtifactArchive(string FileName, byte[] Content);
