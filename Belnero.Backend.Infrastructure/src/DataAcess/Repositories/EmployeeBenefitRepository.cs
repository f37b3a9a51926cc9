/*
 * Reads and stages employee benefit records for one company through the injected EF Core context,
 * loading each benefit's User with it. The listing is untracked and read-only, while GetByIdAsync
 * returns a tracked entity that can be changed and passed to Update. AddAsync and Update only
 * stage changes for the context's next save.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class EmployeeBenefitRepository : IEmployeeBenefitRepository
{
    private readonly PartnerWordDbContext _dbContext;

    public EmployeeBenefitRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// Active benefits of the company, untracked, sorted by the employee's name and then by benefit
    /// type, so one employee's benefits sit together.
    /// </summary>
    public async Task<IList<EmployeeBenefit>> ListByCompanyAsync(long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<EmployeeBenefit>()
                               .AsNoTracking()
                               .Include(item => item.User)
                               .Where(item => item.CompanyId == companyId && item.Active)
                               .OrderBy(item => item.User.Name)
                               .ThenBy(item => item.BenefitType)
                               .ToListAsync(ct);
    }

    /// <summary>
    /// Returns null for an inactive benefit or one belonging to another company, even if the id
    /// exists.
    /// </summary>
    public async Task<EmployeeBenefit?> GetByIdAsync(long id, long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<EmployeeBenefit>()
                               .Include(item => item.User)
                               .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);
    }

    public async Task AddAsync(EmployeeBenefit benefit, CancellationToken ct = default)
    {
        await _dbContext.Set<EmployeeBenefit>().AddAsync(benefit, ct);
    }

    /// <summary>
    /// Marks the benefit as modified in the context so its columns are written on the next save.
    /// </summary>
    public void Update(EmployeeBenefit benefit)
    {
        _dbContext.Set<EmployeeBenefit>().Update(benefit);
    }
}
