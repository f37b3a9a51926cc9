/*
 * Declares an asynchronous contract that takes a RequestChangePassword and returns
 * ResponseUpdateUser, not the fuller ResponseUser.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.ChangePassword;

public interface IChangePasswordUseCase
{
    Task<ResponseUpdateUser> Execute(RequestChangePassword request);
}
