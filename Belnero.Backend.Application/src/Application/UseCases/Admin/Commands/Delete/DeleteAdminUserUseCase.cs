/*
 * Soft-deletes a user. Validation runs first: it rejects self-deletion with 422, returns 404 both
 * when the user is missing and when the caller may not manage them, and keeps the loaded user in
 * _user. ExecuteCore then deactivates that user, sets the inactive status, bumps ContextVersion so
 * cached contexts stop being used, and commits.
 */
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;

namespace Belnero.Backend.Application.UseCases.Admin.Commands.Delete;

public sealed class DeleteAdminUserUseCase(
    IUserReadOnlyRepository userReadOnlyRepository,
    IUnityOfWork unityOfWork,
    ILoggedUser loggedUser) : UseCaseBase<Guid, bool>, IDeleteAdminUserUseCase
{
    private const long InactiveStatusId = 2;
    /// <summary>
    /// Set only by ValidateBusinessRules and read by ExecuteCore, so the execution step depends on
    /// validation having run on this instance.
    /// </summary>
    private Domain.Entities.User _user = null!;

    /// <summary>
    /// The interface returns a plain Task, so the bool result of the base Execute is dropped.
    /// </summary>
    async Task IDeleteAdminUserUseCase.Execute(Guid userIdentifier) => await Execute(userIdentifier);

    protected override async Task ValidateBusinessRules(Guid request)
    {
        var caller = await loggedUser.User();
        if (caller.UserIdentifier == request)
            throw HttpError.UnprocessableEntity("UserId", "Não é possível excluir o próprio usuário.", "Falha na validação");

        var user = await userReadOnlyRepository.GetUserForUpdateByIdentifierAsync(request);
        if (user is null || !AdminUserAccess.CanManage(caller, user))
            throw HttpError.NotFound("Usuário não encontrado.");
        _user = user;
    }

    protected override async Task<bool> ExecuteCore(Guid request)
    {
        _user.Active = false;
        _user.IdStatus = InactiveStatusId;
        // A new version moves UserContextService to a new cache key, so the cached active context
        // is no longer served.
        _user.ContextVersion++;
        await unityOfWork.CommitAsync();
        return true;
    }
}
