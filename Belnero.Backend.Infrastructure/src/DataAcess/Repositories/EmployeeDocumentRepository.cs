/*
 * Reads and stages employee document records for one company through the injected EF Core context,
 * loading both the document's User and its ReviewedByUser. The listing is untracked and read-only,
 * while GetByIdAsync returns a tracked entity that can be changed and passed to Update. Both reads
 * use AsSplitQuery for loading the two included users. AddAsync and Update only stage changes for
 * the context's next save.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class EmployeeDocumentRepository : IEmployeeDocumentRepository
{
    private readonly PartnerWordDbContext _dbContext;

    public EmployeeDocumentRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// Active documents of the company, untracked, grouped by employee name, then by category, then
    /// by expiration date within a category.
    /// </summary>
    public async Task<IList<EmployeeDocument>> ListByCompanyAsync(long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<EmployeeDocument>()
                               .AsNoTracking()
                               .AsSplitQuery()
                               .Include(item => item.User)
                               .Include(item => item.ReviewedByUser)
                               .Where(item => item.CompanyId == companyId && item.Active)
                               .OrderBy(item => item.User.Name)
                               .ThenBy(item => item.Category)
                               .ThenBy(item => item.ExpirationDate)
                               .ToListAsync(ct);
    }

    /// <summary>
    /// Company and Active are part of the match, so an id from another company or an inactive
    /// document returns null.
    /// </summary>
    public async Task<EmployeeDocument?> GetByIdAsync(long id, long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<EmployeeDocument>()
                               .AsSplitQuery()
                               .Include(item => item.User)
                               .Include(item => item.ReviewedByUser)
                               .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);
    }

    public async Task AddAsync(EmployeeDocument document, CancellationToken ct = default)
    {
        await _dbContext.Set<EmployeeDocument>().AddAsync(document, ct);
    }

    /// <summary>
    /// Marks the document as modified in the context so its columns are written on the next save.
    /// </summary>
    public void Update(EmployeeDocument document)
    {
        _dbContext.Set<EmployeeDocument>().Update(document);
    }
}
