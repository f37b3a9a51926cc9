/*
 * Declares an asynchronous lookup that takes a numeric long id and yields a single ResponseMenu.
 */
using Belnero.Shared.Response.Menu;

namespace Belnero.Backend.Application.UseCases.Menu.Queries.GetById;

public interface IGetMenuByIdUseCase
{
    Task<ResponseMenu> Execute(long id);
}
