/*
 * Declares an asynchronous contract that takes a RequestConfirmUserInvitation and returns
 * ResponseUserInvitation, the same type the token lookup returns.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.Invitation;

public interface IConfirmUserInvitationUseCase
{
    Task<ResponseUserInvitation> Execute(RequestConfirmUserInvitation request);
}
