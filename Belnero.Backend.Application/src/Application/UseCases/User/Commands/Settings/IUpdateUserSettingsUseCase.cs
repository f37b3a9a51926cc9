/*
 * Declares an asynchronous contract that takes a RequestUserSettings and returns a
 * ResponseUpdateUser, like the password-change contract does.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.Settings;

public interface IUpdateUserSettingsUseCase
{
    Task<ResponseUpdateUser> Execute(RequestUserSettings request);
}
