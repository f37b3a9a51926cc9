/*
 * Reads and stages employee leave requests for one company through the injected EF Core context,
 * loading the requesting User and the ReviewedByUser with each. The listing is untracked and
 * read-only, while GetByIdAsync returns a tracked request that can be changed and passed to
 * Update. AddAsync and Update only stage changes for the context's next save.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class EmployeeLeaveRepository : IEmployeeLeaveRepository
{
    private readonly PartnerWordDbContext _dbContext;

    public EmployeeLeaveRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// Active leave requests of the company, untracked, newest start date first across all
    /// employees, not grouped by employee.
    /// </summary>
    public async Task<IList<EmployeeLeaveRequest>> ListByCompanyAsync(long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<EmployeeLeaveRequest>()
                               .AsNoTracking()
                               .AsSplitQuery()
                               .Include(item => item.User)
                               .Include(item => item.ReviewedByUser)
                               .Where(item => item.CompanyId == companyId && item.Active)
                               .OrderByDescending(item => item.StartDate)
                               .ToListAsync(ct);
    }

    /// <summary>
    /// Returns null when the request is inactive or belongs to another company.
    /// </summary>
    public async Task<EmployeeLeaveRequest?> GetByIdAsync(long id, long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<EmployeeLeaveRequest>()
                               .AsSplitQuery()
                               .Include(item => item.User)
                               .Include(item => item.ReviewedByUser)
                               .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);
    }

    public async Task AddAsync(EmployeeLeaveRequest leaveRequest, CancellationToken ct = default)
    {
        await _dbContext.Set<EmployeeLeaveRequest>().AddAsync(leaveRequest, ct);
    }

    /// <summary>
    /// Marks the leave request as modified in the context so its columns are written on the next
    /// save.
    /// </summary>
    public void Update(EmployeeLeaveRequest leaveRequest)
    {
        _dbContext.Set<EmployeeLeaveRequest>().Update(leaveRequest);
    }
}
