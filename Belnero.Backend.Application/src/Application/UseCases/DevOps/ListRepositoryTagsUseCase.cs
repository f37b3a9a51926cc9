/*
 * Lists a repository's tags through the Git provider and maps each tag to a response object. The
 * overrides give the base class the repository id and token, and ExecuteCore uses the stored owner
 * and name with the query's paging.
 */
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class ListRepositoryTagsUseCase
    : RepositoryUseCaseBase<RepositoryTagsQuery, IReadOnlyList<ResponseGitTag>>, IListRepositoryTagsUseCase
{
    public ListRepositoryTagsUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider)
        : base(loggedUser, repositories, provider)
    {
    }

    protected override long RepositoryId(RepositoryTagsQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryTagsQuery request) => request.CancellationToken;

    protected override async Task<IReadOnlyList<ResponseGitTag>> ExecuteCore(RepositoryTagsQuery request)
    {
        // Only paging narrows this call. There is no reference or state filter, and the mapped
        // list keeps the provider's order.
        return (await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.ListTagsAsync(
            Repository.Owner,
            Repository.Name,
            request.Page,
            request.PageSize,
            request.CancellationToken))).Select(DevOpsRepositoryMapper.Map).ToList();
    }
}
