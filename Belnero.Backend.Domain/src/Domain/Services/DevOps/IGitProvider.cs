/*
 * Declares the operations the domain needs from a hosted Git service: listing and creating
 * repositories, reading and changing files, and managing commits, branches, pull requests, tags
 * and CI pipeline workflows, runs, agents and artifacts. Except for Status, ListRepositoriesAsync
 * and CreateRepositoryAsync, every member addresses a single repository through an owner and
 * repository name pair. Every method is asynchronous with an optional cancellation token, and the
 * listings that take page and pageSize return one page at a time.
 */
using Belnero.Backend.Domain.Models.DevOps;
using Belnero.Shared.Request.DevOps;

namespace Belnero.Backend.Domain.Services.DevOps;

public interface IGitProvider
{
    /// <summary>
    /// The only synchronous member; it reports the provider's state without naming an owner or
    /// repository.
    /// </summary>
    GitProviderStatus Status { get; }
    Task<IReadOnlyList<GitProviderRepository>> ListRepositoriesAsync(CancellationToken ct = default);
    Task<GitProviderRepository> CreateRepositoryAsync(RequestCreateDevOpsRepository request, CancellationToken ct = default);
    Task<IReadOnlyList<GitTreeEntry>> ListFilesAsync(string owner, string repository, string path, string reference, CancellationToken ct = default);
    Task<GitFileContent> GetFileAsync(string owner, string repository, string path, string reference, CancellationToken ct = default);
    Task SaveFileAsync(string owner, string repository, RequestSaveRepositoryFile request, CancellationToken ct = default);
    Task DeleteFileAsync(string owner, string repository, RequestDeleteRepositoryFile request, CancellationToken ct = default);
    /// <summary>
    /// Unlike ListFilesAsync and GetFileAsync, reference comes before path here, so callers passing
    /// positional arguments must keep that order.
    /// </summary>
    Task<IReadOnlyList<GitCommitSummary>> ListCommitsAsync(string owner, string repository, string reference, string path, int page, int pageSize, CancellationToken ct = default);
    /// <summary>
    /// The default branch name comes from the caller as an argument.
    /// </summary>
    Task<IReadOnlyList<GitBranchSummary>> ListBranchesAsync(string owner, string repository, string defaultBranch, CancellationToken ct = default);
    Task CreateBranchAsync(string owner, string repository, RequestCreateGitBranch request, CancellationToken ct = default);
    Task DeleteBranchAsync(string owner, string repository, string branch, CancellationToken ct = default);
    Task<IReadOnlyList<GitPullRequestSummary>> ListPullRequestsAsync(string owner, string repository, string state, int page, int pageSize, CancellationToken ct = default);
    Task<GitPullRequestSummary> CreatePullRequestAsync(string owner, string repository, RequestCreatePullRequest request, CancellationToken ct = default);
    /// <summary>
    /// The pull request is chosen by its numeric number, with the merge options in the request, and
    /// nothing is returned.
    /// </summary>
    Task MergePullRequestAsync(string owner, string repository, long number, RequestMergePullRequest request, CancellationToken ct = default);
    Task<IReadOnlyList<GitTagSummary>> ListTagsAsync(string owner, string repository, int page, int pageSize, CancellationToken ct = default);
    Task CreateTagAsync(string owner, string repository, RequestCreateGitTag request, CancellationToken ct = default);
    Task DeleteTagAsync(string owner, string repository, string tag, CancellationToken ct = default);
    Task<IReadOnlyList<GitPipelineWorkflow>> ListWorkflowsAsync(string owner, string repository, string reference, CancellationToken ct = default);
    Task<IReadOnlyList<GitPipelineRun>> ListPipelineRunsAsync(string owner, string repository, int page, int pageSize, CancellationToken ct = default);
    Task<GitPipelineRunLog> GetPipelineRunLogAsync(string owner, string repository, long runId, CancellationToken ct = default);
    Task<IReadOnlyList<GitPipelineAgent>> ListPipelineAgentsAsync(string owner, string repository, CancellationToken ct = default);
    /// <summary>
    /// Returns a GitPipelineAgentRegistration for the named agent, and ephemeral is a plain flag
    /// supplied by the caller.
    /// </summary>
    Task<GitPipelineAgentRegistration> RegisterPipelineAgentAsync(string owner, string repository, string name, string description, bool ephemeral, CancellationToken ct = default);
    Task<IReadOnlyList<GitPipelineArtifact>> ListPipelineArtifactsAsync(string owner, string repository, CancellationToken ct = default);
    Task DispatchWorkflowAsync(string owner, string repository, RequestDispatchDevOpsPipeline request, CancellationToken ct = default);
    Task CancelPipelineRunAsync(string owner, string repository, long runId, CancellationToken ct = default);
    /// <summary>
    /// The artifact is chosen by its long id and comes back as a GitPipelineArtifactArchive.
    /// </summary>
    Task<GitPipelineArtifactArchive> DownloadPipelineArtifactAsync(string owner, string repository, long artifactId, CancellationToken ct = default);
}
