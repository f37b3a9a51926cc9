/*
 * Declares an asynchronous contract that takes a RequestGoogleAuth and returns a ResponseUser, as
 * login does.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.Google;

public interface IGoogleAuthUseCase
{
    Task<ResponseUser> Execute(RequestGoogleAuth request);
}
