/*
 * Removes one user's access entry to a repository in the current company. ValidateAccessRules
 * looks the entry up by company, repository and user, throws a not-found error when there is none,
 * and keeps it in a field. ExecuteCore then removes that entry, bumps the user's context version
 * and commits through the unit of work. Because the two overrides share that field, ExecuteCore
 * only works after the lookup has run on the same instance.
 */
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Application.UseCases.DevOps;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.DevOps;
namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class DeleteDevOpsAccessUseCase : DevOpsAccessAdministrationUseCase<
    DeleteDevOpsAccessCommand, ResponseDevOpsOperation>, IDeleteDevOpsAccessUseCase
{
    private readonly IDevOpsRepositoryAccessStore _accessStore;
    private readonly IUnityOfWork _unitOfWork;
    /// <summary>
    /// Assigned in ValidateAccessRules; the null-forgiving initializer only covers the time before
    /// that call.
    /// </summary>
    private DevOpsRepositoryAccess _access = null!;

    public DeleteDevOpsAccessUseCase(
        ILoggedUser loggedUser,
        IDevOpsRepositoryAccessStore accessStore,
        IUnityOfWork unitOfWork) : base(loggedUser)
    {
        _accessStore = accessStore;
        _unitOfWork = unitOfWork;
    }

    protected override async Task ValidateAccessRules(DeleteDevOpsAccessCommand command)
    {
        _access = await _accessStore.GetAsync(
            CompanyId,
            command.RepositoryId,
            command.UserId,
            command.CancellationToken)
            ?? throw HttpError.NotFound("Acesso DevOps nao encontrado.");
    }

    protected override async Task<ResponseDevOpsOperation> ExecuteCore(DeleteDevOpsAccessCommand command)
    {
        _accessStore.Remove(_access);
        await _accessStore.BumpUserContextVersionAsync(command.UserId, command.CancellationToken);
        await _unitOfWork.CommitAsync();
        return new ResponseDevOpsOperation { Message = "Acesso ao repositorio removido com sucesso." };
    }
}
