/*
 * Fetches the log of one pipeline run and maps it to a response. The overrides hand the base use
 * case the repository id, cancellation token and required permission, and ExecuteCore uses the
 * base's Repository owner and name to query the Git provider.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class GetRepositoryPipelineRunLogUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider) :
    RepositoryUseCaseBase<RepositoryPipelineRunLogQuery, ResponseDevOpsPipelineRunLog>(loggedUser, repositories, provider), IGetRepositoryPipelineRunLogUseCase
{
    protected override long RepositoryId(RepositoryPipelineRunLogQuery request) => request.RepositoryId;

    protected override CancellationToken CancellationToken(RepositoryPipelineRunLogQuery request) => request.CancellationToken;

    /// <summary>
    /// The permission is fixed: every log request needs PipelineRead, whatever the run.
    /// </summary>
    protected override DevOpsRepositoryPermission RequiredPermission(RepositoryPipelineRunLogQuery request) => DevOpsRepositoryPermission.PipelineRead;

    protected override async Task<ResponseDevOpsPipelineRunLog> ExecuteCore(RepositoryPipelineRunLogQuery request)
    {
        // The provider call is passed as a delegate, so it runs inside the ProviderCallAsync
        // helper rather than before it.
        var log = await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.GetPipelineRunLogAsync(Repository.Owner, Repository.Name, request.RunId, request.CancellationToken));

        return DevOpsRepositoryMapper.Map(log);
    }
}
