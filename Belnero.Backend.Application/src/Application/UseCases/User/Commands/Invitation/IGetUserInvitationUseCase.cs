/*
 * Declares an asynchronous contract that takes a raw string token and yields a
 * ResponseUserInvitation.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.Invitation;

public interface IGetUserInvitationUseCase
{
    Task<ResponseUserInvitation> Execute(string token);
}
