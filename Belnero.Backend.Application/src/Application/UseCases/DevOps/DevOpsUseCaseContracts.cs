/*
 * Declares the DevOps use case contracts and the single-argument inputs they take. Each interface
 * has one Execute method. Apart from the three board contracts, which take only a
 * CancellationToken, every input is a record. Most of these records bundle a repository id, any
 * further ids such as run, agent or definition ids, the request body where there is one, and the
 * caller's CancellationToken. Reads return response lists or single responses, while many writes
 * return a generic operation response. The records are sealed positional records, so they have
 * value equality and init-only properties.
 */
using Belnero.Shared.Request.DevOps;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

/// <summary>
/// The two repository board contracts and the access board contract take the caller's
/// CancellationToken directly, under the parameter name request, because they need no other input.
/// </summary>
public interface IListDevOpsRepositoriesUseCase { Task<ResponseDevOpsRepositoryBoard> Execute(CancellationToken request); }
public interface ISyncDevOpsRepositoriesUseCase { Task<ResponseDevOpsRepositoryBoard> Execute(CancellationToken request); }
public interface ICreateDevOpsRepositoryUseCase { Task<ResponseDevOpsRepository> Execute(CreateRepositoryCommand request); }
public interface IListRepositoryFilesUseCase { Task<IReadOnlyList<ResponseRepositoryFile>> Execute(RepositoryFilesQuery request); }
public interface IGetRepositoryFileUseCase { Task<ResponseRepositoryFileContent> Execute(RepositoryFileQuery request); }
/// <summary>
/// File, branch, tag, merge and access-delete writes, as well as pipeline dispatch and cancel,
/// return the shared ResponseDevOpsOperation; pull request creation returns the created pull
/// request instead.
/// </summary>
public interface ISaveRepositoryFileUseCase { Task<ResponseDevOpsOperation> Execute(SaveRepositoryFileCommand request); }
public interface IDeleteRepositoryFileUseCase { Task<ResponseDevOpsOperation> Execute(DeleteRepositoryFileCommand request); }
public interface IListRepositoryCommitsUseCase { Task<IReadOnlyList<ResponseGitCommit>> Execute(RepositoryCommitsQuery request); }
public interface IListRepositoryBranchesUseCase { Task<IReadOnlyList<ResponseGitBranch>> Execute(RepositoryBranchesQuery request); }
public interface ICreateRepositoryBranchUseCase { Task<ResponseDevOpsOperation> Execute(CreateBranchCommand request); }
public interface IDeleteRepositoryBranchUseCase { Task<ResponseDevOpsOperation> Execute(DeleteBranchCommand request); }
public interface IListRepositoryPullRequestsUseCase { Task<IReadOnlyList<ResponseGitPullRequest>> Execute(RepositoryPullRequestsQuery request); }
public interface ICreateRepositoryPullRequestUseCase { Task<ResponseGitPullRequest> Execute(CreatePullRequestCommand request); }
public interface IMergeRepositoryPullRequestUseCase { Task<ResponseDevOpsOperation> Execute(MergePullRequestCommand request); }
public interface IListRepositoryTagsUseCase { Task<IReadOnlyList<ResponseGitTag>> Execute(RepositoryTagsQuery request); }
public interface ICreateRepositoryTagUseCase { Task<ResponseDevOpsOperation> Execute(CreateTagCommand request); }
public interface IDeleteRepositoryTagUseCase { Task<ResponseDevOpsOperation> Execute(DeleteTagCommand request); }
/// <summary>
/// Saving access returns the access entry response, and deleting access is keyed by repository id
/// and user id together.
/// </summary>
public interface IListDevOpsAccessUseCase { Task<ResponseDevOpsAccessBoard> Execute(CancellationToken request); }
public interface ISaveDevOpsAccessUseCase { Task<ResponseDevOpsRepositoryAccess> Execute(SaveDevOpsAccessCommand request); }
public interface IDeleteDevOpsAccessUseCase { Task<ResponseDevOpsOperation> Execute(DeleteDevOpsAccessCommand request); }
public interface IListRepositoryPipelinesUseCase { Task<IReadOnlyList<ResponseDevOpsPipeline>> Execute(RepositoryPipelinesQuery request); }
public interface IListRepositoryPipelineRunsUseCase { Task<IReadOnlyList<ResponseDevOpsPipelineRun>> Execute(RepositoryPipelineRunsQuery request); }
public interface IGetRepositoryPipelineRunLogUseCase { Task<ResponseDevOpsPipelineRunLog> Execute(RepositoryPipelineRunLogQuery request); }
public interface IListRepositoryPipelineAgentsUseCase { Task<IReadOnlyList<ResponseDevOpsPipelineAgent>> Execute(RepositoryPipelineAgentsQuery request); }
public interface IListRepositoryDeploymentAgentsUseCase { Task<IReadOnlyList<ResponseDevOpsDeploymentAgent>> Execute(RepositoryDeploymentAgentsQuery request); }
public interface ISaveRepositoryDeploymentAgentUseCase { Task<ResponseDevOpsDeploymentAgentSave> Execute(SaveDeploymentAgentCommand request); }
public interface IListRepositoryPipelineArtifactsUseCase { Task<IReadOnlyList<ResponseDevOpsPipelineArtifact>> Execute(RepositoryPipelineArtifactsQuery request); }
/// <summary>
/// Run returns a pipeline execution response, while dispatch returns only the generic operation
/// result; each takes a repository id and its own request body.
/// </summary>
public interface IRunRepositoryPipelineUseCase { Task<ResponseDevOpsPipelineExecution> Execute(RunPipelineCommand request); }
public interface IDispatchRepositoryPipelineUseCase { Task<ResponseDevOpsOperation> Execute(DispatchPipelineCommand request); }
public interface ICancelRepositoryPipelineRunUseCase { Task<ResponseDevOpsOperation> Execute(CancelPipelineRunCommand request); }
/// <summary>
/// The artifact download returns the file name and the full content as a byte array rather than a
/// response DTO.
/// </summary>
public interface IDownloadRepositoryPipelineArtifactUseCase { Task<PipelineArtifactDownload> Execute(DownloadPipelineArtifactQuery request); }
public interface IListRepositoryPipelineDefinitionsUseCase { Task<IReadOnlyList<ResponseDevOpsPipelineDefinition>> Execute(RepositoryPipelineDefinitionsQuery request); }
/// <summary>
/// Both definition saves return the definition response, not the generic operation result.
/// </summary>
public interface ISaveRepositoryPipelineDefinitionUseCase { Task<ResponseDevOpsPipelineDefinition> Execute(SavePipelineDefinitionCommand request); }
public interface IListRepositoryReleaseDefinitionsUseCase { Task<IReadOnlyList<ResponseDevOpsReleaseDefinition>> Execute(RepositoryReleaseDefinitionsQuery request); }
public interface ISaveRepositoryReleaseDefinitionUseCase { Task<ResponseDevOpsReleaseDefinition> Execute(SaveReleaseDefinitionCommand request); }
public interface IListRepositoryReleasesUseCase { Task<IReadOnlyList<ResponseDevOpsRelease>> Execute(RepositoryReleasesQuery request); }
/// <summary>
/// Creating and deploying a release both return the release response; deploying also takes the
/// release id.
/// </summary>
public interface ICreateRepositoryReleaseUseCase { Task<ResponseDevOpsRelease> Execute(CreateReleaseCommand request); }
public interface IDeployRepositoryReleaseUseCase { Task<ResponseDevOpsRelease> Execute(DeployReleaseCommand request); }

/// <summary>
/// Positional records keep each Execute to one argument. The CancellationToken is one of each
/// record's members, so it also takes part in record equality.
/// </summary>
public sealed record CreateRepositoryCommand(RequestCreateDevOpsRepository Request, CancellationToken CancellationToken);
/// <summary>
/// Path and Reference are annotated non-nullable here, unlike the nullable Path of the single-file
/// query, so callers pass a string for both.
/// </summary>
public sealed record RepositoryFilesQuery(long RepositoryId, string Path, string Reference, CancellationToken CancellationToken);
public sealed record RepositoryFileQuery(long RepositoryId, string? Path, string Reference, CancellationToken CancellationToken);
public sealed record SaveRepositoryFileCommand(long RepositoryId, RequestSaveRepositoryFile Request, CancellationToken CancellationToken);
public sealed record DeleteRepositoryFileCommand(long RepositoryId, RequestDeleteRepositoryFile Request, CancellationToken CancellationToken);
/// <summary>
/// Reference and Path may be null. Page and PageSize are passed through unchecked, so zero or
/// negative values reach the use case as given.
/// </summary>
public sealed record RepositoryCommitsQuery(long RepositoryId, string? Reference, string? Path, int Page, int PageSize, CancellationToken CancellationToken);
public sealed record RepositoryBranchesQuery(long RepositoryId, CancellationToken CancellationToken);
public sealed record CreateBranchCommand(long RepositoryId, RequestCreateGitBranch Request, CancellationToken CancellationToken);
/// <summary>
/// The branch name travels as a separate nullable string instead of inside a request body, and
/// DeleteTagCommand has the same shape.
/// </summary>
public sealed record DeleteBranchCommand(long RepositoryId, string? Name, CancellationToken CancellationToken);
/// <summary>
/// State is a plain non-nullable string; the record places no limit on its values.
/// </summary>
public sealed record RepositoryPullRequestsQuery(long RepositoryId, string State, int Page, int PageSize, CancellationToken CancellationToken);
public sealed record CreatePullRequestCommand(long RepositoryId, RequestCreatePullRequest Request, CancellationToken CancellationToken);
/// <summary>
/// The pull request is identified by a long Number together with the repository id, and the merge
/// options come in the body.
/// </summary>
public sealed record MergePullRequestCommand(long RepositoryId, long Number, RequestMergePullRequest Request, CancellationToken CancellationToken);
public sealed record RepositoryTagsQuery(long RepositoryId, int Page, int PageSize, CancellationToken CancellationToken);
public sealed record CreateTagCommand(long RepositoryId, RequestCreateGitTag Request, CancellationToken CancellationToken);
public sealed record DeleteTagCommand(long RepositoryId, string? Name, CancellationToken CancellationToken);
public sealed record SaveDevOpsAccessCommand(RequestSaveDevOpsRepositoryAccess Request, CancellationToken CancellationToken);
/// <summary>
/// Deleting access is the only command keyed by a user id.
/// </summary>
public sealed record DeleteDevOpsAccessCommand(long RepositoryId, long UserId, CancellationToken CancellationToken);
public sealed record RepositoryPipelinesQuery(long RepositoryId, string? Reference, CancellationToken CancellationToken);
public sealed record RepositoryPipelineRunsQuery(long RepositoryId, int Page, int PageSize, CancellationToken CancellationToken);
public sealed record RepositoryPipelineRunLogQuery(long RepositoryId, long RunId, CancellationToken CancellationToken);
public sealed record RepositoryPipelineAgentsQuery(long RepositoryId, CancellationToken CancellationToken);
public sealed record RepositoryDeploymentAgentsQuery(long RepositoryId, CancellationToken CancellationToken);
/// <summary>
/// The contract allows a null AgentId, so the save use case must handle a command both with and
/// without an agent id.
/// </summary>
public sealed record SaveDeploymentAgentCommand(long RepositoryId, long? AgentId, RequestSaveDevOpsDeploymentAgent Request, CancellationToken CancellationToken);
public sealed record RepositoryPipelineArtifactsQuery(long RepositoryId, CancellationToken CancellationToken);
public sealed record RunPipelineCommand(long RepositoryId, RequestRunDevOpsPipeline Request, CancellationToken CancellationToken);
public sealed record DispatchPipelineCommand(long RepositoryId, RequestDispatchDevOpsPipeline Request, CancellationToken CancellationToken);
public sealed record CancelPipelineRunCommand(long RepositoryId, long RunId, CancellationToken CancellationToken);
public sealed record DownloadPipelineArtifactQuery(long RepositoryId, long ArtifactId, CancellationToken CancellationToken);
public sealed record RepositoryPipelineDefinitionsQuery(long RepositoryId, CancellationToken CancellationToken);
/// <summary>
/// A null DefinitionId is allowed here too, and SaveReleaseDefinitionCommand has the same shape.
/// </summary>
public sealed record SavePipelineDefinitionCommand(long RepositoryId, long? DefinitionId, RequestSaveDevOpsPipelineDefinition Request, CancellationToken CancellationToken);
public sealed record RepositoryReleaseDefinitionsQuery(long RepositoryId, CancellationToken CancellationToken);
public sealed record SaveReleaseDefinitionCommand(long RepositoryId, long? DefinitionId, RequestSaveDevOpsReleaseDefinition Request, CancellationToken CancellationToken);
public sealed record RepositoryReleasesQuery(long RepositoryId, CancellationToken CancellationToken);
public sealed record CreateReleaseCommand(long RepositoryId, RequestCreateDevOpsRelease Request, CancellationToken CancellationToken);
public sealed record DeployReleaseCommand(long RepositoryId, long ReleaseId, RequestDeployDevOpsRelease Request, CancellationToken CancellationToken);

/// <summary>
/// Record equality on this type compares the Content array by reference, not byte by byte, so two
/// downloads with equal bytes are equal only if they share the same array.
/// </summary>
public sealed record PipelineArtifactDownload(string FileName, byte[] Content);
