/*
 * Manages which company users may access which repositories, and supplies the user and role data
 * that granting access relies on. Reads filter by company, and some also require active rows.
 * Writes are split: AddAsync, Remove and EnsureMemberRoleAsync are staged until the caller saves
 * the context. BumpUserContextVersionAsync instead runs its update in the database immediately.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class DevOpsRepositoryAccessStore : IDevOpsRepositoryAccessStore
{
    private readonly PartnerWordDbContext _db;

    public DevOpsRepositoryAccessStore(PartnerWordDbContext db)
    {
        _db = db;
    }

    /// <summary>
    /// Split query loads repository and user in separate round trips, so the rows are not
    /// multiplied by the joins. Results are ordered by repository full name, then by user name.
    /// </summary>
    public async Task<IList<DevOpsRepositoryAccess>> ListAsync(long companyId, CancellationToken ct = default)
    {
        return await _db.Set<DevOpsRepositoryAccess>()
            .AsSplitQuery()
            .AsNoTracking()
            .Include(x => x.Repository)
            .Include(x => x.User)
            .Where(x => x.Active && x.CompanyId == companyId)
            .OrderBy(x => x.Repository.FullName)
            .ThenBy(x => x.User.Name)
            .ToListAsync(ct);
    }

    /// <summary>
    /// No Active filter, so an inactive grant is still returned and tracked. A caller can therefore
    /// reuse an existing grant rather than add a duplicate.
    /// </summary>
    public Task<DevOpsRepositoryAccess?> GetAsync(long companyId, long repositoryId, long userId, CancellationToken ct = default)
    {
        return _db.Set<DevOpsRepositoryAccess>().FirstOrDefaultAsync(
            x => x.CompanyId == companyId && x.RepositoryId == repositoryId && x.UserId == userId,
            ct);
    }

    public async Task<IList<User>> ListCompanyUsersAsync(long companyId, CancellationToken ct = default)
    {
        return await _db.Set<User>()
            .AsSplitQuery()
            .AsNoTracking()
            .Include(x => x.UserRoles)
            .ThenInclude(x => x.Role)
            .Where(x => x.Active && x.UserCompanies.Any(company => company.CompanyId == companyId))
            .OrderBy(x => x.Name)
            .ToListAsync(ct);
    }

    /// <summary>
    /// True only when a company link row exists and the linked user is active.
    /// </summary>
    public Task<bool> UserBelongsToCompanyAsync(long companyId, long userId, CancellationToken ct = default)
    {
        return _db.Set<UserCompanyJob>().AnyAsync(x => x.CompanyId == companyId && x.UserId == userId && x.User.Active, ct);
    }

    public async Task AddAsync(DevOpsRepositoryAccess access, CancellationToken ct = default)
    {
        await _db.Set<DevOpsRepositoryAccess>().AddAsync(access, ct);
    }

    public void Remove(DevOpsRepositoryAccess access)
    {
        _db.Set<DevOpsRepositoryAccess>().Remove(access);
    }

    /// <summary>
    /// Grants the member role at most once per user. It does nothing when the role is missing or
    /// inactive.
    /// </summary>
    public async Task EnsureMemberRoleAsync(long userId, CancellationToken ct = default)
    {
        var roleId = await _db.Set<Role>()
            .Where(x => x.Active && x.Code == "DEVOPS_MEMBER")
            .Select(x => x.Id)
            .FirstOrDefaultAsync(ct);
        // The projected id is a long, so FirstOrDefaultAsync yields 0 when no active role matches.
        // That case ends the method quietly.
        if (roleId == 0)
        {
            return;
        }

        if (await _db.Set<UserRole>().AnyAsync(x => x.UserId == userId && x.RoleId == roleId, ct))
            return;

        await _db.Set<UserRole>().AddAsync(new UserRole { UserId = userId, RoleId = roleId }, ct);
    }

    /// <summary>
    /// Increments the version in a single SQL update, without loading the user. It takes effect at
    /// once and ignores the change tracker, so it does not wait for staged changes to be saved. A
    /// user id that does not exist updates no rows.
    /// </summary>
    public Task BumpUserContextVersionAsync(long userId, CancellationToken ct = default)
    {
        return _db.Set<User>().Where(x => x.Id == userId).ExecuteUpdateAsync(
            setters => setters.SetProperty(x => x.ContextVersion, x => x.ContextVersion + 1),
            ct);
    }
}
