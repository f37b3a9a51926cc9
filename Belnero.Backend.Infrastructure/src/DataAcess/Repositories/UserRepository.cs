/*
 * Stores and queries users through one injected EF Core context, with a single class serving the
 * read, update and write repository interfaces. The read methods differ in which related rows they
 * include and in whether results are tracked; tracked results stay attached, so later edits to
 * them are written by the next SaveChanges. The Update and Replace methods only stage changes in
 * the change tracker and never call SaveChanges, so the caller must save afterwards, while
 * AddAsync saves at once. The BumpContextVersion methods write straight to the database, raising
 * the ContextVersion that GetContextVersionAsync reads for every user linked to an affected
 * company.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Response.User;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public class UserRepository :
    IUserReadOnlyRepository,
    IUserUpdateOnlyRepository,
    IUserWriteOnlyRepository
{
    private readonly PartnerWordDbContext _dbContext;

    public UserRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    public async Task AddAsync(User user)
    {
        // The user and its reachable graph are inserted and saved first, so generated keys exist
        // before the company is linked back to the user below.
        await _dbContext.AddAsync(user);
        await _dbContext.SaveChangesAsync();

        var company = user.UserCompanies?.FirstOrDefault()?.Company;
        if (company is not null)
        {
            // Attach is skipped when the company is already tracked; attaching a second instance
            // with the same key would throw.
            if (_dbContext.Entry(company).State == EntityState.Detached)
            {
                _dbContext.Attach(company);
            }

            // These two assignments come after the save, so they are only tracked changes and
            // reach the database on the caller's next SaveChanges.
            company.Owner = user;
            user.CurrentCompany = company;
        }
    }

    /// <summary>
    /// Matches email and the stored password value exactly as given, and only among active users;
    /// the result is untracked.
    /// </summary>
    public async Task<User?> ValidateLoginUserAsync(string email, string password)
    {
        return await _dbContext.Set<User>()
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.Password == password && x.Email == email && x.Active);
    }

    public async Task<bool> ExistUserByEmailAsync(string email)
    {
        // Inactive users are ignored, so an email used only by a deactivated account counts as
        // free.
        return await _dbContext.Set<User>().AnyAsync(x => x.Email == email && x.Active);
    }

/// <summary>
/// Tracked, so the caller can change the returned user and save it.
/// </summary>
public async Task<User?> GetUserByGoogleSubjectAsync(string googleSubject, CancellationToken ct = default)
{
    return await _dbContext.Set<User>()
        .FirstOrDefaultAsync(x => x.Active && x.GoogleSubject == googleSubject, ct);
}

public async Task<User?> GetUserByEmailForExternalAuthAsync(string email, CancellationToken ct = default)
{
    return await _dbContext.Set<User>()
        .FirstOrDefaultAsync(x => x.Active && x.Email == email, ct);
}

/// <summary>
/// FirstAsync throws InvalidOperationException when no active user has this email, unlike the
/// nullable lookups around it.
/// </summary>
public async Task<User> GetUserByEmailAsync(string email)
{
    return await _dbContext.Set<User>()
        .AsNoTracking()
        .AsSplitQuery()
        .Include(u => u.Address)
        .Include(u => u.Document)
        .Include(u => u.UserCompanies)
            .ThenInclude(uc => uc.Company)
            .FirstAsync(x => x.Active && x.Email == email);
}

    /// <summary>
    /// Tracked and not filtered on Active, so inactive users can also be loaded and edited.
    /// </summary>
    public async Task<User?> GetUserForUpdateByIdentifierAsync(Guid userIdentifier, CancellationToken ct = default)
    {
        return await _dbContext.Set<User>()
            .AsSplitQuery()
            .Include(u => u.Address)
            .Include(u => u.Document)
            .Include(u => u.UserCompanies)
            .Include(u => u.JobAssignments)
            .Include(u => u.UserRoles)
            .FirstOrDefaultAsync(x => x.UserIdentifier == userIdentifier, ct);
    }

    /// <summary>
    /// Returns null unless the user has at least one UserCompanies row for companyId, which keeps
    /// lookups inside one company.
    /// </summary>
    public async Task<User?> GetEmployeeForUpdateByIdentifierAsync(
        Guid userIdentifier,
        long companyId,
        CancellationToken ct = default)
    {
        return await _dbContext.Set<User>()
            .AsSplitQuery()
            .Include(u => u.Address)
            .Include(u => u.Document)
            .Include(u => u.ReportsToUser)
            .Include(u => u.UserRoles)
                .ThenInclude(ur => ur.Role)
            .Include(u => u.EmployeeProfiles)
            .Include(u => u.UserCompanies)
                .ThenInclude(uc => uc.Job)
            .Include(u => u.JobAssignments)
                .ThenInclude(ja => ja.Job)
            .FirstOrDefaultAsync(
                x => x.UserIdentifier == userIdentifier &&
                     x.UserCompanies.Any(uc => uc.CompanyId == companyId),
                ct);
    }

    public async Task<User?> GetUserByInvitationTokenHashAsync(
        string tokenHash,
        CancellationToken ct = default)
    {
        return await _dbContext.Set<User>()
            .AsSplitQuery()
            .Include(u => u.UserRoles)
            .FirstOrDefaultAsync(x => x.InvitationTokenHash == tokenHash, ct);
    }

    /// <summary>
    /// Not filtered on Active, so an inactive account with the email also counts as a conflict.
    /// </summary>
    public async Task<bool> ExistAnotherUserByEmailAsync(
        string email,
        Guid userIdentifier,
        CancellationToken ct = default)
    {
        return await _dbContext.Set<User>()
            .AnyAsync(x => x.Email == email && x.UserIdentifier != userIdentifier, ct);
    }

    public async Task<bool> ExistUserByGuidAsync(Guid guid)
    {
        return await _dbContext.Set<User>()
            .AnyAsync(x => x.UserIdentifier == guid && x.Active);
    }

    /// <summary>
    /// Yields one company per join row, so a user with several rows for the same company gets that
    /// company more than once.
    /// </summary>
    public async Task<IList<Company>> GetCompaniesByUserIdAsync(long userId)
    {
        return await _dbContext.Set<UserCompanyJob>()
            .Where(uc => uc.UserId == userId)
            .Select(uc => uc.Company!)
            .ToListAsync();
    }

/// <summary>
/// When no user has this identifier, a placeholder with Id 0 and ContextVersion 0 is returned
/// instead of null; only those two fields are loaded.
/// </summary>
public async Task<User> GetContextVersionAsync(Guid id)
{
    return await _dbContext.Set<User>()
        .AsNoTracking()
        .Where(t => t.UserIdentifier == id)
        .Select(x => new User { Id = x.Id, ContextVersion = x.ContextVersion })
        .FirstOrDefaultAsync() ?? new User { Id = 0, ContextVersion = 0 };
}

    /// <summary>
    /// Loads the full context graph untracked: roles with their menu permissions and the menus'
    /// direct children, plus each company's address and its module subscriptions with their module
    /// menus.
    /// </summary>
    public async Task<ResponseUser> BuildUserContextAsync(Guid id)
    {
        var fullUser = await _dbContext.Set<User>()
            .AsNoTracking()
            .Include(u => u.Address)
            .Include(u => u.Document)
            .Include(u => u.UserRoles)
                .ThenInclude(r => r.Role!)
                    .ThenInclude(role => role.RoleMenuPermissions)
                        .ThenInclude(permission => permission.Menu)
                            .ThenInclude(menu => menu!.Children)
            .Include(u => u.UserCompanies)
                .ThenInclude(uc => uc.Company!)
                    .ThenInclude(c => c.Address)
            .Include(u => u.UserCompanies)
                .ThenInclude(uc => uc.Company!)
                    .ThenInclude(c => c.ModuleSubscriptions)
                        .ThenInclude(subscription => subscription.Module)
                            .ThenInclude(module => module.ModuleMenus)
            .Include(u => u.CurrentCompany)
            .AsSplitQuery()
            .FirstOrDefaultAsync(u => u.UserIdentifier == id);

        // fullUser is null when no user has the identifier and is passed to ApplyToUser as is.
        var result = new ResponseUser();
        result.ApplyToUser(fullUser);

        return result;
    }

    /// <summary>
    /// userCached is attached and marked Modified, so every scalar property is written on save;
    /// SetValues then copies the matching property values from userRequest onto it.
    /// </summary>
    public void Update(User userRequest, User userCached)
    {
        _dbContext.Attach(userCached);
        _dbContext.Entry(userCached).State = EntityState.Modified;
        _dbContext.Entry(userCached).CurrentValues.SetValues(userRequest);
    }

    /// <summary>
    /// Upserts on CompanyId: matching stored rows take the incoming values and new companies are
    /// added. Stored rows missing from user.UserCompanies are left in place, and if several stored
    /// rows share a company only the first is updated.
    /// </summary>
    public void UpdateCompanies(User user)
    {
        var existing = _dbContext.Set<UserCompanyJob>()
            .Where(uc => uc.UserId == user.Id)
            .ToList();

        foreach (var userCompany in user.UserCompanies)
        {
            var stored = existing.FirstOrDefault(ec => ec.CompanyId == userCompany.CompanyId);
            if (stored is not null)
            {
                _dbContext.Entry(stored).CurrentValues.SetValues(userCompany);
            }
            else
            {
                _dbContext.Set<UserCompanyJob>().Add(userCompany);
            }
        }
    }

    /// <summary>
    /// Same upsert as UpdateCompanies, keyed on EmailId; emails absent from the incoming list are
    /// kept.
    /// </summary>
    public void UpdateEmails(User user)
    {
        var existing = _dbContext.Set<UserEmail>()
            .Where(e => e.UserId == user.Id)
            .ToList();

        foreach (var email in user.UserEmails)
        {
            var stored = existing.FirstOrDefault(e => e.EmailId == email.EmailId);
            if (stored is not null)
            {
                _dbContext.Entry(stored).CurrentValues.SetValues(email);
            }
            else
            {
                _dbContext.Set<UserEmail>().Add(email);
            }
        }
    }

    /// <summary>
    /// Same upsert keyed on PhoneId; phones absent from the incoming list are kept.
    /// </summary>
    public void UpdatePhones(User user)
    {
        var existing = _dbContext.Set<UserPhone>()
            .Where(p => p.UserId == user.Id)
            .ToList();

        foreach (var phone in user.UserPhones)
        {
            var stored = existing.FirstOrDefault(p => p.PhoneId == phone.PhoneId);
            if (stored is not null)
            {
                _dbContext.Entry(stored).CurrentValues.SetValues(phone);
            }
            else
            {
                _dbContext.Set<UserPhone>().Add(phone);
            }
        }
    }

    /// <summary>
    /// Same upsert keyed on RoleId; unlike ReplaceRoles it never removes roles.
    /// </summary>
    public void UpdateRoles(User user)
    {
        var existing = _dbContext.Set<UserRole>()
            .Where(r => r.UserId == user.Id)
            .ToList();

        foreach (var role in user.UserRoles)
        {
            var stored = existing.FirstOrDefault(r => r.RoleId == role.RoleId);
            if (stored is not null)
            {
                _dbContext.Entry(stored).CurrentValues.SetValues(role);
            }
            else
            {
                _dbContext.Set<UserRole>().Add(role);
            }
        }
    }

    /// <summary>
    /// Makes the stored roles equal to roleIds. Example: roleIds {3, 3, 0, 5} with stored roles {1,
    /// 3} gives selected {3, 5}, removes role 1, keeps 3 and adds 5.
    /// </summary>
    public void ReplaceRoles(User user, IEnumerable<long> roleIds)
    {
        // Ids of zero or below are dropped and duplicates collapsed, so no duplicate UserRole rows
        // are staged.
        var selectedRoleIds = roleIds
            .Where(roleId => roleId > 0)
            .Distinct()
            .ToList();

        var existing = _dbContext.Set<UserRole>()
            .Where(role => role.UserId == user.Id)
            .ToList();

        var rolesToDelete = existing
            .Where(role => !selectedRoleIds.Contains(role.RoleId))
            .ToList();

        if (rolesToDelete.Count > 0)
        {
            _dbContext.Set<UserRole>().RemoveRange(rolesToDelete);
        }

        foreach (var roleId in selectedRoleIds)
        {
            if (!existing.Any(role => role.RoleId == roleId))
            {
                _dbContext.Set<UserRole>().Add(new UserRole
                {
                    UserId = user.Id,
                    RoleId = roleId
                });
            }
        }
    }

    /// <summary>
    /// All rows for this user and company are removed and exactly one row with jobId is added, so
    /// the user ends with a single job in that company once the caller saves.
    /// </summary>
    public async Task ReplaceCompanyJobAsync(
        long userId,
        long companyId,
        long jobId,
        CancellationToken ct = default)
    {
        var existing = await _dbContext.Set<UserCompanyJob>()
            .Where(item => item.UserId == userId && item.CompanyId == companyId)
            .ToListAsync(ct);

        if (existing.Count > 0)
        {
            _dbContext.Set<UserCompanyJob>().RemoveRange(existing);
        }

        await _dbContext.Set<UserCompanyJob>().AddAsync(new UserCompanyJob
        {
            UserId = userId,
            CompanyId = companyId,
            JobId = jobId
        }, ct);
    }

    public async Task<int> BumpContextVersionForMenuAsync(
        long menuId,
        int contextVersion,
        CancellationToken ct = default)
    {
        // Left as an unexecuted query, so it is composed into the next query as a subquery rather
        // than loaded into memory.
        var companyIdsWithMenu = _dbContext.Set<CompanyModuleSubscription>()
            .Where(subscription => subscription.Active
                                && subscription.Status == "Active"
                                && subscription.Module.ModuleMenus.Any(moduleMenu => moduleMenu.MenuId == menuId))
            .Select(subscription => subscription.CompanyId);

        var affectedUserIds = await _dbContext.Set<UserCompanyJob>()
            .Where(userCompany => companyIdsWithMenu.Contains(userCompany.CompanyId))
            .Select(userCompany => userCompany.UserId)
            .Distinct()
            .ToListAsync(ct);

        // Returning early skips the bulk update when no user is linked to a subscribed company.
        if (affectedUserIds.Count == 0)
            return 0;

        // ExecuteUpdateAsync runs at once, bypasses the change tracker and returns the affected
        // row count. The version only rises: current 7 with contextVersion 5 becomes 8, and
        // current 3 becomes 5.
        return await _dbContext.Set<User>()
            .Where(user => affectedUserIds.Contains(user.Id))
            .ExecuteUpdateAsync(setters => setters
                .SetProperty(user => user.ContextVersion, user => user.ContextVersion >= contextVersion ? user.ContextVersion + 1 : contextVersion),
                ct);
    }

    /// <summary>
    /// Same bump as the menu variant, applied to every user with a UserCompanies row for companyId.
    /// </summary>
    public async Task<int> BumpContextVersionForCompanyAsync(
        long companyId,
        int contextVersion,
        CancellationToken ct = default)
    {
        var affectedUserIds = await _dbContext.Set<UserCompanyJob>()
            .Where(userCompany => userCompany.CompanyId == companyId)
            .Select(userCompany => userCompany.UserId)
            .Distinct()
            .ToListAsync(ct);

        if (affectedUserIds.Count == 0)
            return 0;

        return await _dbContext.Set<User>()
            .Where(user => affectedUserIds.Contains(user.Id))
            .ExecuteUpdateAsync(setters => setters
                .SetProperty(user => user.ContextVersion, user => user.ContextVersion >= contextVersion ? user.ContextVersion + 1 : contextVersion),
                ct);
    }

    public async Task<IList<User>> ListAsync(PageParams pageParams, CancellationToken ct = default)
    {
        // Bad paging input is clamped: page 0 with pageSize 5000 becomes page 1 of 2000 rows, and
        // page 3 of 50 skips 100 rows.
        var page = Math.Max(pageParams.page, 1);
        var pageSize = Math.Clamp(pageParams.pageSize, 1, 2000);

        return await _dbContext.Set<User>()
            .AsNoTracking()
            .Include(x => x.UserRoles)
                .ThenInclude(rl => rl.Role)
            .Where(c => c.Active == (pageParams.Active ?? true))
            .OrderBy(p => p.Id)
            .Skip((page - 1) * pageSize)
            .Take(pageSize)
            .ToListAsync(ct);
    }

    /// <summary>
    /// Pages the active or inactive members of one company, ordered by name, with roles, manager,
    /// profiles and job data loaded by split queries.
    /// </summary>
    public async Task<IList<User>> ListByCompanyAsync(
        long companyId,
        PageParams pageParams,
        CancellationToken ct = default)
    {
        var page = Math.Max(pageParams.page, 1);
        var pageSize = Math.Clamp(pageParams.pageSize, 1, 2000);

        return await _dbContext.Set<User>()
            .AsNoTracking()
            .AsSplitQuery()
            .Include(user => user.UserRoles)
                .ThenInclude(role => role.Role)
            .Include(user => user.ReportsToUser)
            .Include(user => user.EmployeeProfiles)
            .Include(user => user.UserCompanies)
                .ThenInclude(userCompany => userCompany.Job)
            .Include(user => user.JobAssignments)
                .ThenInclude(assignment => assignment.Job)
            .Where(user => user.Active == (pageParams.Active ?? true)
                && user.UserCompanies.Any(userCompany => userCompany.CompanyId == companyId))
            .OrderBy(user => user.Name)
            .Skip((page - 1) * pageSize)
            .Take(pageSize)
            .ToListAsync(ct);
    }
}
