/*
 * Lists a stored repository's branches through the Git provider and maps each one to a response
 * object. The two small overrides give the base class the repository id and cancellation token,
 * and ExecuteCore then works from the base's Repository and Provider members.
 */
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class ListRepositoryBranchesUseCase
    : RepositoryUseCaseBase<RepositoryBranchesQuery, IReadOnlyList<ResponseGitBranch>>, IListRepositoryBranchesUseCase
{
    public ListRepositoryBranchesUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider)
        : base(loggedUser, repositories, provider)
    {
    }

    protected override long RepositoryId(RepositoryBranchesQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryBranchesQuery request) => request.CancellationToken;

    protected override async Task<IReadOnlyList<ResponseGitBranch>> ExecuteCore(RepositoryBranchesQuery request)
    {
        // The default branch is passed along with owner and name. ProviderCallAsync wraps the
        // provider call, and ToList builds the result with one mapped entry per branch the
        // provider returned.
        return (await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.ListBranchesAsync(
            Repository.Owner,
            Repository.Name,
            Repository.DefaultBranch,
            request.CancellationToken))).Select(DevOpsRepositoryMapper.Map).ToList();
    }
}
