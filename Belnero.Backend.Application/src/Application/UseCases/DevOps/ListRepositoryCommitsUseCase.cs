/*
 * Lists a repository's commits through the Git provider and maps each commit to a response object.
 * The overrides give the base class the repository id and token, and ExecuteCore builds the
 * provider call from the stored repository plus the query's reference, path and paging.
 */
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class ListRepositoryCommitsUseCase
    : RepositoryUseCaseBase<RepositoryCommitsQuery, IReadOnlyList<ResponseGitCommit>>, IListRepositoryCommitsUseCase
{
    public ListRepositoryCommitsUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider)
        : base(loggedUser, repositories, provider)
    {
    }

    protected override long RepositoryId(RepositoryCommitsQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryCommitsQuery request) => request.CancellationToken;

    protected override async Task<IReadOnlyList<ResponseGitCommit>> ExecuteCore(RepositoryCommitsQuery request)
    {
        return (await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.ListCommitsAsync(
            Repository.Owner,
            Repository.Name,
            DevOpsUseCaseSupport.RequiredReference(request.Reference, Repository.DefaultBranch),
            request.Path,
            request.Page,
            request.PageSize,
            request.CancellationToken))).Select(DevOpsRepositoryMapper.Map).ToList();
    }
}
