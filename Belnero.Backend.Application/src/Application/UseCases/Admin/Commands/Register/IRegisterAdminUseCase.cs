/*
 * Contract for inviting a new user from an admin request.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.Admin.Commands.Register;

public interface IRegisterAdminUseCase
{
    Task<ResponseUser> Execute(RequestAdminUser request);
}
