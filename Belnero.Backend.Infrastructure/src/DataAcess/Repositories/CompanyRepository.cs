/*
 * Reads and writes companies and their related links through the shared EF Core context. Lookups
 * for display run without tracking, while GetByIdForUpdateAsync returns a tracked company so that
 * edits to it are picked up on save. The write helpers only stage new rows in the context. No
 * method here calls SaveChanges, so their changes are stored only when the context is saved. The
 * two grant methods add just the missing links by subtracting ids that are already stored.
 */
using Microsoft.EntityFrameworkCore;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Company;
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Response.PagedResult;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class CompanyRepository :
    ICompanyReadOnlyRepository,
    ICompanyWriteOnlyRepository,
    ICompanyUpdateOnlyRepository
{
    private readonly PartnerWordDbContext _dbContext;

    public CompanyRepository(PartnerWordDbContext dbContext) => _dbContext = dbContext;

    public async Task<IList<Company>> ListAsync(PageParams pageParams, CancellationToken ct = default)
    {
        // Inputs are normalised before paging. A page of 0 becomes 1, a pageSize of 5000 becomes
        // 2000, and a null Active filter lists active companies. With page 3 and pageSize 50, the
        // query skips 100 rows.
        var page = Math.Max(pageParams.page, 1);
        var pageSize = Math.Clamp(pageParams.pageSize, 1, 2000);
        var active = pageParams.Active ?? true;

        return await _dbContext.Set<Company>()
            .AsNoTracking()
            .Include(company => company.Owner)
            .Include(company => company.Document)
            .Where(company => company.Active == active)
            .OrderBy(company => company.TradeName)
            .Skip((page - 1) * pageSize)
            .Take(pageSize)
            .ToListAsync(ct);
    }

    /// <summary>
    /// Loads the company with its address, document and owner, untracked. A split query runs a
    /// separate SQL statement for each include instead of one joined query. Returns null when no id
    /// matches.
    /// </summary>
    public async Task<Company?> GetByIdAsync(long id, CancellationToken ct = default) =>
        await _dbContext.Set<Company>()
            .AsNoTracking()
            .AsSplitQuery()
            .Include(company => company.Address)
            .Include(company => company.Document)
            .Include(company => company.Owner)
            .FirstOrDefaultAsync(company => company.Id == id, ct);

    /// <summary>
    /// Has the same shape as GetByIdAsync but is keyed by ExternalReference. Whichever matching row
    /// comes first is returned.
    /// </summary>
    public async Task<Company?> GetByExternalReferenceAsync(string externalReference, CancellationToken ct = default) =>
        await _dbContext.Set<Company>()
            .AsNoTracking()
            .AsSplitQuery()
            .Include(company => company.Address)
            .Include(company => company.Document)
            .Include(company => company.Owner)
            .FirstOrDefaultAsync(company => company.ExternalReference == externalReference, ct);

    public async Task<bool> ExistsByDocumentAsync(string documentNumber, long? ignoreCompanyId = null, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(documentNumber))
            return false;

        // Everything except digits is stripped before comparing, so "12.345/0001-99" is searched
        // as "12345000199". The stored Number is compared as it is. Blank input returns false
        // without running a query.
        var digits = new string(documentNumber.Where(char.IsDigit).ToArray());
        // When ignoreCompanyId is set, that company is excluded from the check, so a company's own
        // document does not count as a clash with itself.
        return await _dbContext.Set<Company>()
            .AsNoTracking()
            .Include(company => company.Document)
            .AnyAsync(company =>
                company.Document != null &&
                company.Document.Number == digits &&
                (!ignoreCompanyId.HasValue || company.Id != ignoreCompanyId.Value), ct);
    }

    /// <summary>
    /// Stages the company as Added. Nothing is written until the context is saved.
    /// </summary>
    public async Task AddAsync(Company company, CancellationToken ct = default) =>
        await _dbContext.Set<Company>().AddAsync(company, ct);

    /// <summary>
    /// Attaches the company graph and marks it Modified, so all of its columns are written on save,
    /// not only the ones that changed.
    /// </summary>
    public void Update(Company company) => _dbContext.Set<Company>().Update(company);

    /// <summary>
    /// Unlike the readers above, this query is tracked, so changes made to the returned company are
    /// detected on save. Owner is not loaded.
    /// </summary>
    public async Task<Company?> GetByIdForUpdateAsync(long id, CancellationToken ct = default) =>
        await _dbContext.Set<Company>()
            .AsSplitQuery()
            .Include(company => company.Address)
            .Include(company => company.Document)
            .FirstOrDefaultAsync(company => company.Id == id, ct);

    public async Task LinkUserAsync(long userId, long companyId, long jobId, CancellationToken ct = default)
    {
        // The check queries the database, so if a link for this user, company and job is already
        // saved, the call does nothing.
        var exists = await _dbContext.Set<UserCompanyJob>()
            .AnyAsync(link => link.UserId == userId && link.CompanyId == companyId && link.JobId == jobId, ct);
        if (exists) return;

        await _dbContext.Set<UserCompanyJob>().AddAsync(new UserCompanyJob
        {
            UserId = userId,
            CompanyId = companyId,
            JobId = jobId
        }, ct);
    }

    public async Task GrantAllActiveMenusToRoleAsync(long companyId, long roleId, CancellationToken ct = default)
    {
        var menuIds = await _dbContext.Set<Menu>()
            .AsNoTracking()
            .Where(menu => menu.Active)
            .Select(menu => menu.Id)
            .ToListAsync(ct);

        // Existing permissions are read for this role only. Except then keeps the active menu ids
        // the role lacks. For example, active menus {1,2,3} with {2} already held adds links for 1
        // and 3.
        var existingMenuIds = await _dbContext.Set<RoleMenuPermission>()
            .AsNoTracking()
            .Where(link => link.RoleId == roleId)
            .Select(link => link.MenuId)
            .ToListAsync(ct);

        var links = menuIds
            .Except(existingMenuIds)
            .Select(menuId => new RoleMenuPermission
            {
                MenuId = menuId,
                RoleId = roleId
            })
            .ToList();

        if (links.Count > 0)
            await _dbContext.Set<RoleMenuPermission>().AddRangeAsync(links, ct);
    }

    public async Task GrantDefaultCommercialModulesAsync(long companyId, CancellationToken ct = default)
    {
        var moduleIds = await _dbContext.Set<CommercialModule>()
            .AsNoTracking()
            .Where(module => module.Active && module.IsDefaultEnabled)
            .Select(module => module.Id)
            .ToListAsync(ct);
        // Returns early when no module is both active and enabled by default, which skips the
        // subscription query.
        if (moduleIds.Count == 0)
            return;

        var enabledModuleIds = await _dbContext.Set<CompanyModuleSubscription>()
            .AsNoTracking()
            .Where(subscription => subscription.CompanyId == companyId)
            .Select(subscription => subscription.ModuleId)
            .ToListAsync(ct);

        // Except drops modules the company already subscribes to, so repeated calls add nothing
        // new. Each new subscription is Active, starts now in UTC and uses BRL as its currency.
        var links = moduleIds
            .Except(enabledModuleIds)
            .Select(moduleId => new CompanyModuleSubscription
            {
                CompanyId = companyId,
                ModuleId = moduleId,
                Status = "Active",
                StartsAt = DateTimeOffset.UtcNow,
                Currency = "BRL",
                Notes = "Modulo padrao ativado na criacao da empresa."
            })
            .ToList();

        if (links.Count > 0)
            await _dbContext.Set<CompanyModuleSubscription>().AddRangeAsync(links, ct);
    }
}
