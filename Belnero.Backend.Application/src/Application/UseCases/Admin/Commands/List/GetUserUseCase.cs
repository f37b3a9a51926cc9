/*
 * Returns the full context of one user after checking access. A null identifier gives 422. A user
 * that is missing or outside the caller's scope gives 404, so callers cannot tell the two cases
 * apart. The context is then built with a separate repository call.
 */
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.Admin.Commands.List;

public sealed class GetUserUseCase(IUserReadOnlyRepository userReadOnlyRepository, ILoggedUser loggedUser)
    : UseCaseBase<Guid?, ResponseUser>, IGetUserUseCase
{
    protected override async Task ValidateBusinessRules(Guid? request)
    {
        if (request is null)
            throw HttpError.UnprocessableEntity("UserId", "Usuário não informado.", "Falha na validação");

        var target = await userReadOnlyRepository.GetUserForUpdateByIdentifierAsync(request.Value);
        if (target is null || !AdminUserAccess.CanManage(await loggedUser.User(), target))
            throw HttpError.NotFound("Usuário não encontrado.");
    }

    /// <summary>
    /// The null-forgiving access holds because validation already rejected a null request.
    /// </summary>
    protected override Task<ResponseUser> ExecuteCore(Guid? request) =>
        userReadOnlyRepository.BuildUserContextAsync(request!.Value);
}
