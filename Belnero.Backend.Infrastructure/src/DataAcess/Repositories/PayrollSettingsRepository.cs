/*
 * Supplies read-only payroll configuration through EF Core. It returns rubrics visible to a
 * company and the active legal tables with their active brackets. Both queries are untracked, and
 * none of the methods here stage or save changes.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class PayrollSettingsRepository : IPayrollSettingsRepository
{
    private readonly PartnerWordDbContext _dbContext;

    public PayrollSettingsRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// A rubric with a null CompanyId is shared by every company, so each company sees those shared
    /// rubrics plus its own. Results are sorted by rubric type, then code.
    /// </summary>
    public async Task<IList<PayrollRubric>> ListRubricsAsync(long companyId, CancellationToken ct = default)
        => await _dbContext.Set<PayrollRubric>()
            .AsNoTracking()
            .Where(item => item.Active && (item.CompanyId == null || item.CompanyId == companyId))
            .OrderBy(item => item.RubricType)
            .ThenBy(item => item.Code)
            .ToListAsync(ct);

    /// <summary>
    /// These tables are not filtered by company. The filtered Include keeps only active brackets,
    /// sorted by Order. Tables sort by code, then newest EffectiveFrom first, so the latest version
    /// of each code comes first.
    /// </summary>
    public async Task<IList<PayrollLegalTable>> ListLegalTablesAsync(CancellationToken ct = default)
        => await _dbContext.Set<PayrollLegalTable>()
            .AsNoTracking()
            .AsSplitQuery()
            .Include(item => item.Brackets.Where(bracket => bracket.Active).OrderBy(bracket => bracket.Order))
            .Where(item => item.Active)
            .OrderBy(item => item.Code)
            .ThenByDescending(item => item.EffectiveFrom)
            .ToListAsync(ct);
}
