/*
 * Declares an asynchronous contract that takes no arguments and yields a ResponseUser result.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.Profile;

public interface IUserProfileUseCase
{
    Task<ResponseUser> Execute();
}
