/*
 * Cancels one pipeline run on the Git provider for a repository and returns a confirmation
 * message. It hands the base class the command's repository id, cancellation token and required
 * permission, then sends the cancel call using the repository's owner and name.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

/// <summary>
/// Cancela uma execucao de pipeline no provider e deixa esse estado ser refletido pela sincronizacao.
/// </summary>
public sealed class CancelRepositoryPipelineRunUseCase : RepositoryUseCaseBase<CancelPipelineRunCommand, ResponseDevOpsOperation>,
    ICancelRepositoryPipelineRunUseCase
{
    public CancelRepositoryPipelineRunUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories,
                                              IGitProvider provider)
        : base(loggedUser, repositories, provider)
    {
    }

    protected override long RepositoryId(CancelPipelineRunCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(CancelPipelineRunCommand request) =>
        request.CancellationToken;
    /// <summary>
    /// Cancelling a run requires the Deploy permission.
    /// </summary>
    protected override DevOpsRepositoryPermission RequiredPermission(CancelPipelineRunCommand request) =>
        DevOpsRepositoryPermission.Deploy;

    protected override async Task<ResponseDevOpsOperation> ExecuteCore(CancelPipelineRunCommand command)
    {
        // The run id and token come straight from the command, while Owner and Name come from the
        // Repository property rather than the request.
        await DevOpsUseCaseSupport.ProviderCallAsync(() =>
            Provider.CancelPipelineRunAsync(Repository.Owner,
                                            Repository.Name,
                                            command.RunId,
                                            command.CancellationToken));

        // This runs only after the awaited call returns, so a thrown call yields no message; RunId
        // 42 gives "Execucao #42 cancelada."
        return new ResponseDevOpsOperation
        {
            Message = $"Execucao #{command.RunId} cancelada."
        };
    }
}
