/*
 * Read-only access to roles: a paged, name-sorted list filtered by Active, plus untracked lookups
 * by id or by name, with no company filter anywhere.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Role;
using Belnero.Shared.Request.Shared;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public class RoleRepository(PartnerWordDbContext dbContext) : IRoleReadOnlyRepository
{
    public async Task<IList<Role>> ListAsync(PageParams pageParam, CancellationToken ct = default)
    {
        // Bad inputs are normalized rather than rejected. A page below 1 becomes 1, pageSize is
        // clamped to 1..2000, and a missing Active lists active roles only. For example, page 0
        // with pageSize 5000 becomes page 1 with 2000 rows, and page 3 with pageSize 20 skips 40
        // rows.
        var page = Math.Max(pageParam.page, 1);
        var pageSize = Math.Clamp(pageParam.pageSize, 1, 2000);
        var active = pageParam.Active ?? true;

        return await dbContext.Set<Role>()
            .AsNoTracking()
            .Where(role => role.Active == active)
            .OrderBy(role => role.Name)
            .Skip((page - 1) * pageSize)
            .Take(pageSize)
            .ToListAsync(ct);
    }

    /// <summary>
    /// Unlike ListAsync, this matches inactive roles too, and it takes no cancellation token.
    /// </summary>
    public async Task<Role?> GetByIdAsync(long id) =>
        await dbContext.Set<Role>().AsNoTracking().FirstOrDefaultAsync(role => role.Id == id);

    public async Task<Role?> GetByNameAsync(string name, CancellationToken ct = default) =>
        await dbContext.Set<Role>().AsNoTracking().FirstOrDefaultAsync(role => role.Name == name, ct);
}
