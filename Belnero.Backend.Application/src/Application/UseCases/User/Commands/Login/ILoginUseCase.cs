/*
 * Declares an asynchronous contract that takes a RequestLogin and yields a ResponseUser result.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.Login;

public interface ILoginUseCase
{
    Task<ResponseUser> Execute(RequestLogin request);
}
