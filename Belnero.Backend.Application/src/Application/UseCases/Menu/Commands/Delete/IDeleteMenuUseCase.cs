/*
 * Declares an asynchronous delete by long id that returns a bare Task, so callers get completion
 * but no result value.
 */
namespace Belnero.Backend.Application.UseCases.Menu.Commands.Delete;

public interface IDeleteMenuUseCase
{
    Task Execute(long id);
}
