/*
 * Contract for fetching one user's full context by identifier.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.Admin.Commands.List;

public interface IGetUserUseCase
{
    Task<ResponseUser> Execute(Guid? userIdentifier);
}
