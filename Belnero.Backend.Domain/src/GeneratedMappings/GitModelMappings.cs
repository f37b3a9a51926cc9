/*
 * Extension methods that copy each DevOps git record into its matching response type, field by
 * field, through an object initializer. Values pass through unchanged, nullable ones included, and
 * no field is computed; the only step beyond a plain copy is turning the agent labels into a new
 * list.
 */
using Belnero.Backend.Domain.Models.DevOps;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.GeneratedMappings;

public static class GitModelMappingExtensions
{
    /// <summary>
    /// Content is copied as is, with no decoding or size check.
    /// </summary>
    public static ResponseRepositoryFileContent MapToResponseRepositoryFileContent(this GitFileContent source) => new()
    {
        Name = source.Name, Path = source.Path, Sha = source.Sha, Size = source.Size,
        Content = source.Content, DownloadUrl = source.DownloadUrl, WebUrl = source.WebUrl
    };

    /// <summary>
    /// A null AuthoredAt stays null; no time is filled in.
    /// </summary>
    public static ResponseGitCommit MapToResponseGitCommit(this GitCommitSummary source) => new()
    {
        Sha = source.Sha, Message = source.Message, AuthorName = source.AuthorName, AuthorEmail = source.AuthorEmail,
        AuthoredAt = source.AuthoredAt, WebUrl = source.WebUrl
    };

    public static ResponseGitBranch MapToResponseGitBranch(this GitBranchSummary source) => new()
    {
        Name = source.Name, CommitSha = source.CommitSha, IsDefault = source.IsDefault, IsProtected = source.IsProtected,
        CommittedAt = source.CommittedAt
    };

    /// <summary>
    /// Merged and Mergeable are copied as separate flags, and neither is derived from State.
    /// </summary>
    public static ResponseGitPullRequest MapToResponseGitPullRequest(this GitPullRequestSummary source) => new()
    {
        Number = source.Number, Title = source.Title, Description = source.Description, State = source.State,
        SourceBranch = source.SourceBranch, TargetBranch = source.TargetBranch, Author = source.Author, Merged = source.Merged,
        Mergeable = source.Mergeable, WebUrl = source.WebUrl, CreatedAt = source.CreatedAt, UpdatedAt = source.UpdatedAt
    };

    public static ResponseGitTag MapToResponseGitTag(this GitTagSummary source) => new()
    {
        Name = source.Name, CommitSha = source.CommitSha, Message = source.Message
    };

    /// <summary>
    /// A workflow becomes a pipeline response with the same four fields.
    /// </summary>
    public static ResponseDevOpsPipeline MapToResponseDevOpsPipeline(this GitPipelineWorkflow source) => new()
    {
        Name = source.Name, FileName = source.FileName, Path = source.Path, WebUrl = source.WebUrl
    };

    /// <summary>
    /// All eleven run fields are copied across, and both times keep their offsets.
    /// </summary>
    public static ResponseDevOpsPipelineRun MapToResponseDevOpsPipelineRun(this GitPipelineRun source) => new()
    {
        Id = source.Id, Status = source.Status, WebUrl = source.WebUrl, CreatedAt = source.CreatedAt, UpdatedAt = source.UpdatedAt,
        WorkflowId = source.WorkflowId, Title = source.Title, CommitSha = source.CommitSha, CorrelationId = source.CorrelationId,
        Event = source.Event, Reference = source.Reference
    };

    public static ResponseDevOpsPipelineRunLog MapToResponseDevOpsPipelineRunLog(this GitPipelineRunLog source) => new()
    {
        RunId = source.RunId, Content = source.Content
    };

    /// <summary>
    /// ToList gives the response its own list, so changes to it leave the source record alone; a
    /// null Labels would throw here.
    /// </summary>
    public static ResponseDevOpsPipelineAgent MapToResponseDevOpsPipelineAgent(this GitPipelineAgent source) => new()
    {
        Id = source.Id, Name = source.Name, Description = source.Description, Status = source.Status, Version = source.Version,
        Ephemeral = source.Ephemeral, Labels = source.Labels.ToList()
    };

    /// <summary>
    /// Expired artifacts are copied like live ones; nothing is filtered here.
    /// </summary>
    public static ResponseDevOpsPipelineArtifact MapToResponseDevOpsPipelineArtifact(this GitPipelineArtifact source) => new()
    {
        Id = source.Id, Name = source.Name, SizeInBytes = source.SizeInBytes, RunId = source.RunId, Expired = source.Expired,
        CreatedAt = source.CreatedAt, ExpiresAt = source.ExpiresAt
    };
}
