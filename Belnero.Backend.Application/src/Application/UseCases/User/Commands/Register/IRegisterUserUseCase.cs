/*
 * Declares an asynchronous contract that takes a RequestUser and returns a full ResponseUser.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.Register;

public interface IRegisterUserUseCase
{
    Task<ResponseUser> Execute(RequestUser request);
}
