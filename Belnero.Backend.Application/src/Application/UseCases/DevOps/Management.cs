/*
 * Use cases for company-scoped DevOps repositories backed by a Git provider: listing, syncing from
 * the provider, creating, and browsing files. Each use case first resolves the logged user's
 * current company in ValidateBusinessRules, keeps it in a field or property, and reads it back in
 * ExecuteCore. DevOpsRepositoryMapper turns provider and domain models into response DTOs and
 * copies provider repository data onto stored entities. DevOpsUseCaseSupport holds the shared
 * pieces: company lookup, turning GitProviderException into HttpException, picking a branch, and
 * role- and flag-based permission checks. RepositoryUseCaseBase loads and authorizes one
 * repository before a derived ExecuteCore runs against it.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Models.DevOps;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.ExceptionBase;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

/// <summary>
/// Every Map overload except the provider-status one delegates to a generated mapping extension, so
/// overload resolution on the argument type picks the response shape.
/// </summary>
internal static class DevOpsRepositoryMapper
{
    public static ResponseDevOpsRepository Map(DevOpsRepository repository) => repository.MapToResponseDevOpsRepository();

    /// <summary>
    /// Built field by field rather than through a generated mapping; a new GitProviderStatus field
    /// reaches the response only if it is added here.
    /// </summary>
    public static ResponseDevOpsProviderStatus Map(GitProviderStatus status) => new()
    {
        Provider = status.Provider,
        Configured = status.Configured,
        BaseUrl = status.BaseUrl,
        Owner = status.Owner,
        OwnerKind = status.OwnerKind
    };

    public static ResponseRepositoryFile Map(GitTreeEntry item) => item.MapToResponseRepositoryFile();

    public static ResponseRepositoryFileContent Map(GitFileContent item) => item.MapToResponseRepositoryFileContent();

    public static ResponseGitCommit Map(GitCommitSummary item) => item.MapToResponseGitCommit();

    public static ResponseGitBranch Map(GitBranchSummary item) => item.MapToResponseGitBranch();

    public static ResponseGitPullRequest Map(GitPullRequestSummary item) => item.MapToResponseGitPullRequest();

    public static ResponseGitTag Map(GitTagSummary item) => item.MapToResponseGitTag();

    public static ResponseDevOpsPipeline Map(GitPipelineWorkflow item) => item.MapToResponseDevOpsPipeline();

    public static ResponseDevOpsPipelineRun Map(GitPipelineRun item) => item.MapToResponseDevOpsPipelineRun();

    public static ResponseDevOpsPipelineRunLog Map(GitPipelineRunLog item) => item.MapToResponseDevOpsPipelineRunLog();

    public static ResponseDevOpsPipelineAgent Map(GitPipelineAgent item) => item.MapToResponseDevOpsPipelineAgent();

    public static ResponseDevOpsDeploymentAgent Map(DevOpsDeploymentAgent item) => item.MapToResponseDevOpsDeploymentAgent();

    public static ResponseDevOpsPipelineArtifact Map(GitPipelineArtifact item) => item.MapToResponseDevOpsPipelineArtifact();

    /// <summary>
    /// Overwrites the entity's provider-side fields with the remote copy and is shared by sync and
    /// create, so both leave a repository in the same state.
    /// </summary>
    public static void Apply(DevOpsRepository target, GitProviderRepository source)
    {
        // The provider name is fixed here, not taken from the source. Sync and create look
        // repositories up by provider.Status.Provider, so stored rows match only when that status
        // reports this same name.
        target.Provider = "Forgejo";
        target.ExternalId = source.ExternalId;
        target.Owner = source.Owner;
        target.Name = source.Name;
        target.FullName = source.FullName;
        target.Description = source.Description;
        target.DefaultBranch = source.DefaultBranch;
        target.WebUrl = source.WebUrl;
        target.CloneUrl = source.CloneUrl;
        target.SshUrl = source.SshUrl;
        target.IsPrivate = source.IsPrivate;
        // Stamps the sync time and marks the row active on every apply, so a repository returned
        // by the provider again is made active again.
        target.LastSynchronizedAt = DateTimeOffset.UtcNow;
        target.Active = true;
    }
}

internal static class DevOpsUseCaseSupport
{
    /// <summary>
    /// Returns the current company id, or throws an unprocessable-entity error when the user has
    /// none. Nothing company-scoped can proceed without it.
    /// </summary>
    public static async Task<long> CurrentCompanyAsync(ILoggedUser loggedUser)
    {
        var user = await loggedUser.User();
        return user.CurrentCompanyId ?? throw HttpError.UnprocessableEntity(nameof(user.CurrentCompanyId), "Usuario sem empresa atual.", "Falha na validacao");
    }

    public static async Task<T> ProviderCallAsync<T>(Func<Task<T>> action)
    {
        // The await sits inside the try so that a GitProviderException raised by the awaited task
        // is caught, not only one thrown while creating the task.
        try
        {
            return await action();
        }
        catch (GitProviderException exception)
        {
            throw ProviderError(exception);
        }
    }

    public static async Task ProviderCallAsync(Func<Task> action)
    {
        try
        {
            await action();
        }
        catch (GitProviderException exception)
        {
            throw ProviderError(exception);
        }
    }

    /// <summary>
    /// Keeps the provider's status when it lies in 400–599 and uses 502 otherwise. For example, 404
    /// stays 404, while 0 or 302 becomes 502. The provider message is reported under the field
    /// "Forgejo".
    /// </summary>
    private static HttpException ProviderError(GitProviderException exception) =>
        new("Falha na integracao Git", exception.StatusCode is >= 400 and <= 599 ? exception.StatusCode : 502, new List<object> { new { Field = "Forgejo", Message = exception.Message } });

    /// <summary>
    /// Falls back to the repository's default branch when no reference is given. For example, null
    /// or "  " gives defaultBranch, and " dev " gives "dev".
    /// </summary>
    public static string RequiredReference(string? reference, string defaultBranch) =>
        string.IsNullOrWhiteSpace(reference) ? defaultBranch : reference.Trim();

    /// <summary>
    /// Matches on role code or role name, so either one is enough. A null Roles collection gives
    /// null, which "== true" turns into false.
    /// </summary>
    public static bool IsAccessAdministrator(Domain.Entities.User user) =>
        user.Roles?.Any(role =>
            role.Code == "PLATFORM_ADMIN" ||
            role.Code == "COMPANY_ADMIN" ||
            role.Code == "DEVOPS_ADMIN" ||
            role.Name == "Administrator" ||
            role.Name == "Company Administrator" ||
            role.Name == "DevOps Administrator") == true;

    /// <summary>
    /// Access rules are checked in order: a missing or inactive access row denies everything, then
    /// CanManageRepository grants everything, and only then is the single matching flag consulted.
    /// </summary>
    public static bool Allows(DevOpsRepositoryAccess? access, DevOpsRepositoryPermission permission)
    {
        if (access is null || !access.Active)
        {
            return false;
        }

        if (access.CanManageRepository)
        {
            return true;
        }

        // Several alias permissions share a flag: Approve uses CanApproveDeployments; Execute,
        // RunPipelines and DeployDevelopment use CanRunPipeline; PipelineRead uses
        // CanViewPipelines; ManageResources and CreateResources use CanManageAgents. Any
        // permission not listed is denied.
        return permission switch
        {
            DevOpsRepositoryPermission.View => access.CanView,
            DevOpsRepositoryPermission.Contribute => access.CanContribute,
            DevOpsRepositoryPermission.CreateBranch => access.CanCreateBranch,
            DevOpsRepositoryPermission.CreatePullRequest => access.CanCreatePullRequest,
            DevOpsRepositoryPermission.ApprovePullRequest => access.CanApprovePullRequest,
            DevOpsRepositoryPermission.ManageRepository => access.CanManageRepository,
            DevOpsRepositoryPermission.ViewPipelines => access.CanViewPipelines,
            DevOpsRepositoryPermission.RunPipeline => access.CanRunPipeline,
            DevOpsRepositoryPermission.Deploy => access.CanDeploy,
            DevOpsRepositoryPermission.ApproveDeployments => access.CanApproveDeployments,
            DevOpsRepositoryPermission.ManageAgents => access.CanManageAgents,
            DevOpsRepositoryPermission.Approve => access.CanApproveDeployments,
            DevOpsRepositoryPermission.Execute or DevOpsRepositoryPermission.RunPipelines or DevOpsRepositoryPermission.DeployDevelopment => access.CanRunPipeline,
            DevOpsRepositoryPermission.PipelineRead => access.CanViewPipelines,
            DevOpsRepositoryPermission.ManageResources or DevOpsRepositoryPermission.CreateResources => access.CanManageAgents,
            DevOpsRepositoryPermission.DeployNonDevelopment => access.CanDeploy,
            _ => false
        };
    }

    /// <summary>
    /// Administrators get every flag set to true. Otherwise each flag is copied as stored, and a
    /// null access row yields all false.
    /// </summary>
    public static ResponseDevOpsRepositoryPermissions Permissions(DevOpsRepositoryAccess? access, bool administrator) => administrator ? new()
    {
        CanView = true,
        CanContribute = true,
        CanCreateBranch = true,
        CanCreatePullRequest = true,
        CanApprovePullRequest = true,
        CanManageRepository = true,
        CanViewPipelines = true,
        CanRunPipeline = true,
        CanDeploy = true,
        CanApproveDeployments = true,
        CanManageAgents = true
    } : new()
    {
        CanView = access?.CanView ?? false,
        CanContribute = access?.CanContribute ?? false,
        CanCreateBranch = access?.CanCreateBranch ?? false,
        CanCreatePullRequest = access?.CanCreatePullRequest ?? false,
        CanApprovePullRequest = access?.CanApprovePullRequest ?? false,
        CanManageRepository = access?.CanManageRepository ?? false,
        CanViewPipelines = access?.CanViewPipelines ?? false,
        CanRunPipeline = access?.CanRunPipeline ?? false,
        CanDeploy = access?.CanDeploy ?? false,
        CanApproveDeployments = access?.CanApproveDeployments ?? false,
        CanManageAgents = access?.CanManageAgents ?? false
    };
}

/// <summary>
/// Base for use cases that act on one stored repository. The sealed ValidateBusinessRules fills
/// Repository, CompanyId, IsAccessAdministrator and RepositoryAccess, and derived classes name the
/// repository id, the cancellation token and the permission they need.
/// </summary>
public abstract class RepositoryUseCaseBase<TRequest, TResponse>(
    ILoggedUser loggedUser,
    IDevOpsRepositoryStore repositories,
    IGitProvider provider) : UseCaseBase<TRequest, TResponse>
{
    protected ILoggedUser LoggedUser { get; } = loggedUser;
    /// <summary>
    /// Assigned only in ValidateBusinessRules, so it is null until that method has run.
    /// </summary>
    protected DevOpsRepository Repository { get; private set; } = null!;
    /// <summary>
    /// Stays null for administrators, because the access lookup is skipped for them.
    /// </summary>
    protected DevOpsRepositoryAccess? RepositoryAccess { get; private set; }
    protected bool IsAccessAdministrator { get; private set; }
    protected long CompanyId { get; private set; }
    protected IGitProvider Provider { get; } = provider;

    protected sealed override async Task ValidateBusinessRules(TRequest request)
    {
        var user = await LoggedUser.User();
        CompanyId = user.CurrentCompanyId ?? throw HttpError.UnprocessableEntity(nameof(user.CurrentCompanyId), "Usuario sem empresa atual.", "Falha na validacao");
        // The lookup is scoped by company, so an id that belongs to another company reads as not
        // found rather than forbidden.
        Repository = await repositories.GetAsync(RepositoryId(request), CompanyId, CancellationToken(request))
                     ?? throw HttpError.NotFound("Repositorio nao encontrado para a empresa atual.");
        IsAccessAdministrator = DevOpsUseCaseSupport.IsAccessAdministrator(user);
        // Administrators skip the per-repository access check entirely.
        if (!IsAccessAdministrator)
        {
            RepositoryAccess = await repositories.GetAccessAsync(CompanyId, Repository.Id, user.Id, CancellationToken(request));
            if (!DevOpsUseCaseSupport.Allows(RepositoryAccess, RequiredPermission(request)))
            {
                throw HttpError.Forbidden("O usuario nao possui permissao para esta operacao no repositorio.");
            }
        }
        // The derived hook runs only after the repository is loaded and authorized, so it can rely
        // on Repository and CompanyId.
        await ValidateRepositoryRules(request);
    }

    /// <summary>
    /// Defaults to View, so a derived use case that does not override this needs only view access.
    /// </summary>
    protected virtual DevOpsRepositoryPermission RequiredPermission(TRequest request) => DevOpsRepositoryPermission.View;

    protected virtual Task ValidateRepositoryRules(TRequest request) => Task.CompletedTask;

    protected abstract long RepositoryId(TRequest request);

    protected abstract CancellationToken CancellationToken(TRequest request);
}

/// <summary>
/// Returns the repositories the user can reach, each carrying the permissions computed for that
/// user, together with the provider status.
/// </summary>
public sealed class ListDevOpsRepositoriesUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider) :
    UseCaseBase<CancellationToken, ResponseDevOpsRepositoryBoard>, IListDevOpsRepositoriesUseCase
{
    private long _companyId;
    private Belnero.Backend.Domain.Entities.User _user = null!;

    protected override async Task ValidateBusinessRules(CancellationToken request)
    {
        _user = await loggedUser.User();
        _companyId = _user.CurrentCompanyId ?? throw HttpError.UnprocessableEntity(nameof(_user.CurrentCompanyId), "Usuario sem empresa atual.", "Falha na validacao");
    }

    protected override async Task<ResponseDevOpsRepositoryBoard> ExecuteCore(CancellationToken request)
    {
        // Administrator status is passed to ListAccessibleAsync so the store decides which
        // repositories are visible.
        var administrator = DevOpsUseCaseSupport.IsAccessAdministrator(_user);
        var repositoryList = await repositories.ListAccessibleAsync(_companyId, _user.Id, administrator, request);
        var responses = new List<ResponseDevOpsRepository>();
        foreach (var repository in repositoryList)
        {
            var response = DevOpsRepositoryMapper.Map(repository);
            // For non-administrators this runs one access query per repository, and those
            // permissions are attached to each entry.
            var access = administrator ? null : await repositories.GetAccessAsync(_companyId, repository.Id, _user.Id, request);
            response.Permissions = DevOpsUseCaseSupport.Permissions(access, administrator);
            responses.Add(response);
        }
        return new() { Provider = DevOpsRepositoryMapper.Map(provider.Status), Repositories = responses };
    }
}

/// <summary>
/// Pulls the provider's repository list into the company's stored repositories, inserting any that
/// are missing, then returns the full company list.
/// </summary>
public sealed class SyncDevOpsRepositoriesUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider, IUnityOfWork unitOfWork) :
    UseCaseBase<CancellationToken, ResponseDevOpsRepositoryBoard>, ISyncDevOpsRepositoriesUseCase
{
    private long _companyId;

    protected override async Task ValidateBusinessRules(CancellationToken request) => _companyId = await DevOpsUseCaseSupport.CurrentCompanyAsync(loggedUser);

    protected override async Task<ResponseDevOpsRepositoryBoard> ExecuteCore(CancellationToken request)
    {
        var remoteRepositories = await DevOpsUseCaseSupport.ProviderCallAsync(() => provider.ListRepositoriesAsync(request));
        foreach (var remote in remoteRepositories)
        {
            // Matches by external id first, then by provider, owner and name, so a stored row
            // without an external id can still be linked to its remote copy.
            var repository = await repositories.GetByExternalIdAsync(_companyId, provider.Status.Provider, remote.ExternalId, request)
                              ?? await repositories.GetByNameAsync(_companyId, provider.Status.Provider, remote.Owner, remote.Name, request);
            if (repository is null)
            {
                // A new entity is added with only CompanyId set; Apply fills the rest before the
                // single commit.
                repository = new() { CompanyId = _companyId };
                await repositories.AddAsync(repository, request);
            }
            // Stored repositories missing from the remote list are not touched in this loop.
            DevOpsRepositoryMapper.Apply(repository, remote);
        }
        // One commit after the loop, so the inserts and updates from this sync are saved together.
        await unitOfWork.CommitAsync();
        var responses = (await repositories.ListAsync(_companyId, request)).Select(repository =>
        {
            var response = DevOpsRepositoryMapper.Map(repository);
            // Every entry in the sync result carries full permissions, whatever the user's roles.
            response.Permissions = DevOpsUseCaseSupport.Permissions(null, true);
            return response;
        }).ToList();
        return new() { Provider = DevOpsRepositoryMapper.Map(provider.Status), Repositories = responses };
    }
}

/// <summary>
/// Creates the repository on the provider and then stores it for the current company, returning it
/// with full permissions.
/// </summary>
public sealed class CreateDevOpsRepositoryUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider, IUnityOfWork unitOfWork) :
    UseCaseBase<CreateRepositoryCommand, ResponseDevOpsRepository>, ICreateDevOpsRepositoryUseCase
{
    private long _companyId;

    protected override async Task ValidateBusinessRules(CreateRepositoryCommand command)
    {
        _companyId = await DevOpsUseCaseSupport.CurrentCompanyAsync(loggedUser);
        // A null owner becomes "", and that is the owner used in the duplicate-name lookup.
        var owner = provider.Status.Owner ?? string.Empty;
        // The name is trimmed before the lookup, so " api " and "api" count as the same
        // repository.
        if (await repositories.GetByNameAsync(_companyId, provider.Status.Provider, owner, command.Request.Name.Trim(), command.CancellationToken) is not null)
        {
            throw HttpError.Conflict("Ja existe um repositorio com esse nome para a empresa atual.");
        }
    }

    protected override async Task<ResponseDevOpsRepository> ExecuteCore(CreateRepositoryCommand command)
    {
        // The provider call comes first; if it fails, nothing is added or committed locally.
        var remote = await DevOpsUseCaseSupport.ProviderCallAsync(() => provider.CreateRepositoryAsync(command.Request, command.CancellationToken));
        // Apply runs after this mapping, so the provider-side fields from the remote copy replace
        // any values taken from the request.
        var repository = command.Request.MapToDevOpsRepository();
        repository.CompanyId = _companyId;
        DevOpsRepositoryMapper.Apply(repository, remote);
        await repositories.AddAsync(repository, command.CancellationToken);
        await unitOfWork.CommitAsync();
        var response = DevOpsRepositoryMapper.Map(repository);
        response.Permissions = DevOpsUseCaseSupport.Permissions(null, true);
        return response;
    }
}

/// <summary>
/// Lists the files of a stored repository at a path and reference. It uses the default View
/// permission from the base class.
/// </summary>
public sealed class ListRepositoryFilesUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider) :
    RepositoryUseCaseBase<RepositoryFilesQuery, IReadOnlyList<ResponseRepositoryFile>>(loggedUser, repositories, provider), IListRepositoryFilesUseCase
{
    protected override long RepositoryId(RepositoryFilesQuery request) => request.RepositoryId;

    protected override CancellationToken CancellationToken(RepositoryFilesQuery request) => request.CancellationToken;

    protected override async Task<IReadOnlyList<ResponseRepositoryFile>> ExecuteCore(RepositoryFilesQuery request)
    {
        // Owner and name come from the stored repository, not the request, and the reference falls
        // back to the default branch when empty.
        var files = await DevOpsUseCaseSupport.ProviderCallAsync(() =>
            Provider.ListFilesAsync(Repository.Owner, Repository.Name, request.Path, DevOpsUseCaseSupport.RequiredReference(request.Reference, Repository.DefaultBranch), request.CancellationToken));
        return files.Select(DevOpsRepositoryMapper.Map).ToList();
    }
}
