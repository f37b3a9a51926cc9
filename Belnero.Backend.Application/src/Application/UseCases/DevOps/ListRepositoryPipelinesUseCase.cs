/*
 * Lists the workflows defined in a repository at a given reference, for callers with View
 * permission. ExecuteCore asks the Git provider for the workflows through
 * DevOpsUseCaseSupport.ProviderCallAsync and maps each one to a pipeline response in the
 * provider's order.
 */
using Belnero.Shared.Request.DevOps;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class ListRepositoryPipelinesUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider)
    : RepositoryUseCaseBase<RepositoryPipelinesQuery, IReadOnlyList<ResponseDevOpsPipeline>>(loggedUser, repositories, provider), IListRepositoryPipelinesUseCase
{
    protected override long RepositoryId(RepositoryPipelinesQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryPipelinesQuery request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(RepositoryPipelinesQuery request) =>
        DevOpsRepositoryPermission.View;

    protected override async Task<IReadOnlyList<ResponseDevOpsPipeline>> ExecuteCore(RepositoryPipelinesQuery request)
    {
        // RequiredReference chooses between the requested reference and Repository.DefaultBranch,
        // and the workflow list reflects the files at the reference it yields.
        var workflows = await DevOpsUseCaseSupport.ProviderCallAsync(() =>
            Provider.ListWorkflowsAsync(Repository.Owner, Repository.Name,
                DevOpsUseCaseSupport.RequiredReference(request.Reference, Repository.DefaultBranch), request.CancellationToken));
        return workflows.Select(DevOpsRepositoryMapper.Map).ToList();
    }
}
