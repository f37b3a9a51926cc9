/*
 * Lists pipeline runs of a repository from the Git provider, one page at a time, for callers with
 * View permission. The RepositoryId, CancellationToken and RequiredPermission overrides feed the
 * base class. ExecuteCore passes the request's page and page size straight to the provider through
 * DevOpsUseCaseSupport.ProviderCallAsync and maps each run to a response.
 */
using Belnero.Shared.Request.DevOps;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class ListRepositoryPipelineRunsUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider)
    : RepositoryUseCaseBase<RepositoryPipelineRunsQuery, IReadOnlyList<ResponseDevOpsPipelineRun>>(loggedUser, repositories,
        provider), IListRepositoryPipelineRunsUseCase
{
    protected override long RepositoryId(RepositoryPipelineRunsQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryPipelineRunsQuery request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(RepositoryPipelineRunsQuery request) =>
        DevOpsRepositoryPermission.View;

    protected override async Task<IReadOnlyList<ResponseDevOpsPipelineRun>> ExecuteCore(RepositoryPipelineRunsQuery request)
    {
        // No paging happens here: the result is exactly the page the provider returns, in its
        // order, mapped item by item.
        var runs = await DevOpsUseCaseSupport.ProviderCallAsync(() =>
            Provider.ListPipelineRunsAsync(Repository.Owner, Repository.Name, request.Page, request.PageSize, request.CancellationToken));
        return runs.Select(DevOpsRepositoryMapper.Map).ToList();
    }
}
