/*
 * Declares an asynchronous menu listing whose optional RequestMenu filter defaults to null. The
 * default applies only through this interface type.
 */
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Response.Menu;

namespace Belnero.Backend.Application.UseCases.Menu.Queries.List;

public interface IListMenusUseCase
{
    Task<IList<ResponseMenu>> Execute(RequestMenu? request = null);
}
