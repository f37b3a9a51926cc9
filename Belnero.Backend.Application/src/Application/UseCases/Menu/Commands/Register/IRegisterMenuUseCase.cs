/*
 * Declares an asynchronous contract that maps a RequestMenu to a ResponseMenu, with no separate id
 * parameter.
 */
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Response.Menu;

namespace Belnero.Backend.Application.UseCases.Menu.Commands.Register;

public interface IRegisterMenuUseCase
{
    Task<ResponseMenu> Execute(RequestMenu request);
}
