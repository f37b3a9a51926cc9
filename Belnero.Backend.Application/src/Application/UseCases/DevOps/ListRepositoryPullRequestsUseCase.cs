/*
 * Lists a repository's pull requests through the Git provider and maps each one to a response
 * object. The overrides give the base class the repository id and token, and ExecuteCore forwards
 * the query's state filter and paging with the stored owner and name.
 */
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class ListRepositoryPullRequestsUseCase
    : RepositoryUseCaseBase<RepositoryPullRequestsQuery, IReadOnlyList<ResponseGitPullRequest>>, IListRepositoryPullRequestsUseCase
{
    public ListRepositoryPullRequestsUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider)
        : base(loggedUser, repositories, provider)
    {
    }

    protected override long RepositoryId(RepositoryPullRequestsQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryPullRequestsQuery request) => request.CancellationToken;

    protected override async Task<IReadOnlyList<ResponseGitPullRequest>> ExecuteCore(RepositoryPullRequestsQuery request)
    {
        return (await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.ListPullRequestsAsync(
            Repository.Owner,
            Repository.Name,
            request.State,
            request.Page,
            request.PageSize,
            request.CancellationToken))).Select(DevOpsRepositoryMapper.Map).ToList();
    }
}
