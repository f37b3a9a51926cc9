/*
 * Adds a menu, or deletes one by id; both calls are awaited.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Menu;

public interface IMenuWriteOnlyRepository
{
    Task Add(Entities.Menu menu);
    Task Delete(long id);
}
