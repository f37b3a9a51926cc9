/*
 * Declares an asynchronous role listing that takes optional PageParams, null by default, and
 * returns ResponseRole items.
 */
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Response.Role;

namespace Belnero.Backend.Application.UseCases.Role.Queries.ListRoles;

public interface IListRolesUseCase
{
    Task<IList<ResponseRole>> Execute(PageParams? request = null);
}
