/*
 * Reads, creates, soft-deletes and updates Menu rows and their role permissions through one shared
 * EF Core context. Menu queries run without change tracking and return only active menus, except
 * GetAll called with false. Write methods only stage changes and never call SaveChanges, so
 * nothing persists until the context is saved elsewhere.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Menu;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public class MenuRepository : IMenuReadOnlyRepository, IMenuWriteOnlyRepository, IMenuUpdateOnlyRepository
{
    private readonly PartnerWordDbContext _dbContext;

    public MenuRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// Filters on the given flag, so passing false lists only inactive menus; rows are ordered by
    /// parent id, then Order, with Name breaking ties.
    /// </summary>
    public async Task<IEnumerable<Menu>> GetAll(bool active = true)
    {
        return await _dbContext.Set<Menu>()
            .AsNoTracking()
            .Include(m => m.ParentMenu)
            .Include(m => m.Children)
            .Where(m => m.Active == active)
            .OrderBy(m => m.ParentMenuId)
            .ThenBy(m => m.Order)
            .ThenBy(m => m.Name)
            .ToListAsync();
    }

    /// <summary>
    /// An inactive menu yields null, the same as an unknown id.
    /// </summary>
    public async Task<Menu?> GetById(long id)
    {
        return await _dbContext.Set<Menu>()
            .AsNoTracking()
            .Include(m => m.ParentMenu)
            .Include(m => m.Children)
            .FirstOrDefaultAsync(m => m.Id == id && m.Active);
    }

    public async Task<IEnumerable<Menu>> GetByParentMenuId(long parentMenuId)
    {
        return await _dbContext.Set<Menu>()
            .AsNoTracking()
            .Where(m => m.ParentMenuId == parentMenuId && m.Active)
            .OrderBy(m => m.Order)
            .ThenBy(m => m.Name)
            .ToListAsync();
    }

    /// <summary>
    /// Only direct children are loaded, not deeper levels.
    /// </summary>
    public async Task<IEnumerable<Menu>> GetRootMenus()
    {
        return await _dbContext.Set<Menu>()
            .AsNoTracking()
            .Include(m => m.Children)
            .Where(m => m.ParentMenuId == null && m.Active)
            .OrderBy(m => m.Order)
            .ThenBy(m => m.Name)
            .ToListAsync();
    }

    public async Task<IEnumerable<Menu>> GetByContextVersion(long contextVersion)
    {
        return await _dbContext.Set<Menu>()
            .AsNoTracking()
            .Where(m => m.ContextVersion == contextVersion && m.Active)
            .OrderBy(m => m.ParentMenuId)
            .ThenBy(m => m.Order)
            .ThenBy(m => m.Name)
            .ToListAsync();
    }

    public async Task<bool> ExistsById(long id)
    {
        return await _dbContext.Set<Menu>()
            .AsNoTracking()
            .AnyAsync(m => m.Id == id && m.Active);
    }

    public async Task<IReadOnlyList<long>> GetRoleIdsByMenuId(long menuId)
    {
        return await _dbContext.Set<RoleMenuPermission>()
            .AsNoTracking()
            .Where(permission => permission.MenuId == menuId)
            .OrderBy(permission => permission.RoleId)
            .Select(permission => permission.RoleId)
            .ToListAsync();
    }

    public async Task Add(Menu menu)
    {
        await _dbContext.Set<Menu>().AddAsync(menu);
    }

    /// <summary>
    /// Soft delete: the row stays and only Active becomes false. FindAsync does not filter on
    /// Active, and an unknown id is silently ignored.
    /// </summary>
    public async Task Delete(long id)
    {
        var menu = await _dbContext.Set<Menu>().FindAsync(id);
        if (menu != null)
        {
            menu.Active = false;
            _dbContext.Set<Menu>().Update(menu);
        }
    }

    /// <summary>
    /// Unlike the read-only GetById, this query is tracked and loads no navigation properties, so
    /// edits to the returned menu are saved with the context without calling Update.
    /// </summary>
    async Task<Menu?> IMenuUpdateOnlyRepository.GetById(long id)
    {
        return await _dbContext.Set<Menu>()
            .FirstOrDefaultAsync(m => m.Id == id && m.Active);
    }

    public async Task ReplaceRoles(long menuId, IEnumerable<long> roleIds)
    {
        var existingPermissions = await _dbContext.Set<RoleMenuPermission>()
            .Where(permission => permission.MenuId == menuId)
            .ToListAsync();

        if (existingPermissions.Count > 0)
        {
            _dbContext.Set<RoleMenuPermission>().RemoveRange(existingPermissions);
        }

        // Non-positive ids are dropped and duplicates merged, e.g. [3, 3, 0, 5] adds rows for
        // roles 3 and 5; an empty list leaves the menu with no roles.
        var permissions = roleIds
            .Where(roleId => roleId > 0)
            .Distinct()
            .Select(roleId => new RoleMenuPermission
            {
                MenuId = menuId,
                RoleId = roleId,
            });

        await _dbContext.Set<RoleMenuPermission>().AddRangeAsync(permissions);
    }

    /// <summary>
    /// Marks every property as modified, which suits a menu taken from an untracked query.
    /// </summary>
    public void Update(Menu menu)
    {
        _dbContext.Set<Menu>().Update(menu);
    }
}
