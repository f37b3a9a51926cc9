/*
 * Contract for updating a user from an admin request.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.Admin.Commands.Update;

public interface IUpdateAdminUserUseCase
{
    Task<ResponseUser> Execute(RequestAdminUser request);
}
