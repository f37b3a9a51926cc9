/*
 * Declares an asynchronous contract that takes the same RequestUser as registration but returns
 * ResponseUpdateUser.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.Update;

public interface IUpdateUserUseCase
{
    Task<ResponseUpdateUser> Execute(RequestUser request);
}
