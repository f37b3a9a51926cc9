/*
 * Updates a menu and, through an awaited call, replaces its role ids as a whole set.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Menu;

public interface IMenuUpdateOnlyRepository
{
    Task<Entities.Menu?> GetById(long id);
    Task ReplaceRoles(long menuId, IEnumerable<long> roleIds);
    void Update(Entities.Menu menu);
}
