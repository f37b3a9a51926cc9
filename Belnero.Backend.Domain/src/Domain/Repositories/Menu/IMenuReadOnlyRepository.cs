/*
 * Read-side queries over menus: all, by id, by parent, root menus or by context version, plus role
 * links.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Menu;

public interface IMenuReadOnlyRepository
{
    /// <summary>
    /// When no argument is passed, true is sent for the active parameter.
    /// </summary>
    Task<IEnumerable<Entities.Menu>> GetAll(bool active = true);
    Task<Entities.Menu?> GetById(long id);
    Task<IEnumerable<Entities.Menu>> GetByParentMenuId(long parentMenuId);
    Task<IEnumerable<Entities.Menu>> GetRootMenus();
    Task<IEnumerable<Entities.Menu>> GetByContextVersion(long contextVersion);
    Task<IReadOnlyList<long>> GetRoleIdsByMenuId(long menuId);
    Task<bool> ExistsById(long id);
}
