/*
 * Reads and stages employee payroll records through an Entity Framework Core context, limited to
 * one company and to rows flagged Active, so inactive rows are never returned. Every query loads
 * the related User. The list query is read-only, while the single-record lookups are tracked so
 * that edits to them can be persisted. AddAsync and Update only mark changes in the context; they
 * reach the database when that context is saved.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class EmployeePayrollRepository : IEmployeePayrollRepository
{
    private readonly PartnerWordDbContext _dbContext;

    public EmployeePayrollRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    public async Task<IList<EmployeePayrollRecord>> ListByCompanyAsync(long companyId, CancellationToken ct = default)
    {
        // Sorts the newest competence period first, by year and then month, both descending: month
        // 3 of a year comes before month 1 of that year, which comes before month 12 of the year
        // before. Records in the same month are sorted by user name.
        return await _dbContext.Set<EmployeePayrollRecord>()
            .AsNoTracking()
            .Include(item => item.User)
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderByDescending(item => item.CompetenceYear)
            .ThenByDescending(item => item.CompetenceMonth)
            .ThenBy(item => item.User.Name)
            .ToListAsync(ct);
    }

    public async Task<EmployeePayrollRecord?> GetByIdAsync(long id, long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<EmployeePayrollRecord>()
            .Include(item => item.User)
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);
    }

    public async Task<EmployeePayrollRecord?> GetByCompetenceAsync(
        long companyId,
        long userId,
        int year,
        int month,
        CancellationToken ct = default)
    {
        // Finds the active record for one user in one year and month, or returns null if there is
        // none. The result is tracked, so changes to it are picked up when the context is saved.
        return await _dbContext.Set<EmployeePayrollRecord>()
            .Include(item => item.User)
            .FirstOrDefaultAsync(item => item.CompanyId == companyId && item.UserId == userId && item.CompetenceYear == year && item.CompetenceMonth == month && item.Active, ct);
    }

    public async Task AddAsync(EmployeePayrollRecord payroll, CancellationToken ct = default)
    {
        await _dbContext.Set<EmployeePayrollRecord>().AddAsync(payroll, ct);
    }

    /// <summary>
    /// Update marks the record as modified in the context without writing anything until a later
    /// save.
    /// </summary>
    public void Update(EmployeePayrollRecord payroll)
    {
        _dbContext.Set<EmployeePayrollRecord>().Update(payroll);
    }
}
