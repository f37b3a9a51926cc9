/*
 * Declares an asynchronous contract that takes the target id separately from the RequestMenu body
 * and yields a ResponseMenu.
 */
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Response.Menu;

namespace Belnero.Backend.Application.UseCases.Menu.Commands.Update;

public interface IUpdateMenuUseCase
{
    Task<ResponseMenu> Execute(long id, RequestMenu request);
}
