/*
 * Updates a user from an admin request. Validation runs first: a missing identifier gives 422, an
 * unknown or unmanageable user gives 404, and an email used by another user gives 422. It also
 * keeps the caller and the target in fields. ExecuteCore overwrites the editable fields, bumps
 * ContextVersion so cached contexts are replaced, replaces roles and the company job link,
 * commits, and returns the rebuilt context.
 */
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.Admin.Commands.Update;

public sealed class UpdateAdminUserUseCase(
    IUserReadOnlyRepository userReadOnlyRepository,
    IUserUpdateOnlyRepository userUpdateOnlyRepository,
    IUnityOfWork unityOfWork,
    ILoggedUser loggedUser) : UseCaseBase<RequestAdminUser, ResponseUser>, IUpdateAdminUserUseCase
{
    private const long DefaultJobId = 1;
    /// <summary>
    /// Both fields are filled by ValidateBusinessRules and used by ExecuteCore, so validation must
    /// run first on the same instance.
    /// </summary>
    private Domain.Entities.User _caller = null!;
    private Domain.Entities.User _user = null!;

    protected override async Task ValidateBusinessRules(RequestAdminUser request)
    {
        if (request.UserIdentifier is null)
            throw HttpError.UnprocessableEntity("UserIdentifier", "Usuário não informado.", "Falha na validação");

        _caller = await loggedUser.User();
        var user = await userReadOnlyRepository.GetUserForUpdateByIdentifierAsync(request.UserIdentifier.Value);
        if (user is null || !AdminUserAccess.CanManage(_caller, user))
            throw HttpError.NotFound("Usuário não encontrado.");
        _user = user;

        // The user's own identifier is passed as the one to exclude, so keeping the current email
        // does not count as a duplicate.
        if (await userReadOnlyRepository.ExistAnotherUserByEmailAsync(request.Email, user.UserIdentifier))
            throw HttpError.UnprocessableEntity("Email", "Já existe um usuário com esse e-mail.", "Falha na validação");
    }

    protected override async Task<ResponseUser> ExecuteCore(RequestAdminUser request)
    {
        _user.Name = request.Name;
        _user.Email = request.Email;
        _user.Active = request.Active;
        // JobId is copied as is, so a null in the request clears it on the entity, while the
        // company link below falls back to job 1.
        _user.JobId = request.JobId;
        _user.ContextVersion++;

        userUpdateOnlyRepository.ReplaceRoles(_user, request.RoleIds);
        // The job link is written under the caller's current company, not under a company read
        // from the target; it is skipped when the caller has none.
        if (_caller.CurrentCompanyId is long companyId)
            await userUpdateOnlyRepository.ReplaceCompanyJobAsync(_user.Id, companyId, request.JobId ?? DefaultJobId);
        await unityOfWork.CommitAsync();

        return await userReadOnlyRepository.BuildUserContextAsync(_user.UserIdentifier);
    }
}
