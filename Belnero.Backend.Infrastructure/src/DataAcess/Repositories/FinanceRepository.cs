/*
 * Serves finance data through an Entity Framework Core context: service items, receivables with
 * their lines and payments, payments themselves, and payables. Each read is limited to one company
 * and to rows flagged Active. Lists are read with no tracking. Single-entity lookups are tracked
 * so that callers can change them and persist the edits. The Add and Update methods only stage
 * entities in the context, and the database is written only when that shared context is saved.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Finance;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class FinanceRepository : IFinanceRepository
{
    private readonly PartnerWordDbContext _dbContext;

    public FinanceRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    public async Task<IList<FinancialServiceItem>> ListServiceItemsAsync(long companyId, CancellationToken ct = default)
    {
        // Sorts by DisplayOrder and then by Name, so items with the same display order still come
        // out in a stable alphabetical order.
        return await _dbContext.Set<FinancialServiceItem>()
            .AsNoTracking()
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderBy(item => item.DisplayOrder)
            .ThenBy(item => item.Name)
            .ToListAsync(ct);
    }

    public async Task<FinancialServiceItem?> GetServiceItemAsync(long id, long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<FinancialServiceItem>()
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);
    }

    public async Task AddServiceItemAsync(FinancialServiceItem item, CancellationToken ct = default)
    {
        await _dbContext.Set<FinancialServiceItem>().AddAsync(item, ct);
    }

    /// <summary>
    /// Update starts tracking the item as modified, even if it was loaded elsewhere without
    /// tracking.
    /// </summary>
    public void UpdateServiceItem(FinancialServiceItem item)
    {
        _dbContext.Set<FinancialServiceItem>().Update(item);
    }

    public async Task<IList<FinancialReceivable>> ListReceivablesAsync(long companyId, CancellationToken ct = default)
    {
        // The filtered Includes keep only active lines and payments in each receivable's
        // collections. AsSplitQuery loads the two collections in separate SQL queries. Without it,
        // a single join would repeat each receivable row once per line times payment, so three
        // lines and four payments would give twelve rows.
        return await _dbContext.Set<FinancialReceivable>()
            .AsNoTracking()
            .AsSplitQuery()
            .Include(item => item.Lines.Where(line => line.Active))
            .Include(item => item.Payments.Where(payment => payment.Active))
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderByDescending(item => item.IssueDate)
            .ThenByDescending(item => item.Id)
            .ToListAsync(ct);
    }

    /// <summary>
    /// This lookup is tracked, unlike the list, so changes to the receivable or its loaded lines
    /// and payments are saved with the context.
    /// </summary>
    public async Task<FinancialReceivable?> GetReceivableAsync(long id, long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<FinancialReceivable>()
            .AsSplitQuery()
            .Include(item => item.Lines.Where(line => line.Active))
            .Include(item => item.Payments.Where(payment => payment.Active))
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);
    }

    /// <summary>
    /// Finds the active receivable created from a given source type and id in the company, or
    /// returns null if there is none. This lets a caller check for an existing receivable before
    /// adding one for the same source.
    /// </summary>
    public async Task<FinancialReceivable?> GetReceivableBySourceAsync(long companyId, string sourceType, long sourceId, CancellationToken ct = default)
    {
        return await _dbContext.Set<FinancialReceivable>()
            .AsSplitQuery()
            .Include(item => item.Lines.Where(line => line.Active))
            .Include(item => item.Payments.Where(payment => payment.Active))
            .FirstOrDefaultAsync(item => item.CompanyId == companyId && item.SourceType == sourceType && item.SourceId == sourceId && item.Active, ct);
    }

    public async Task AddReceivableAsync(FinancialReceivable receivable, CancellationToken ct = default)
    {
        await _dbContext.Set<FinancialReceivable>().AddAsync(receivable, ct);
    }

    /// <summary>
    /// Update also tracks the entities reachable from the receivable, such as its loaded lines and
    /// payments, so they are written on the next save.
    /// </summary>
    public void UpdateReceivable(FinancialReceivable receivable)
    {
        _dbContext.Set<FinancialReceivable>().Update(receivable);
    }

    /// <summary>
    /// The payment is staged on its own and is saved together with any pending receivable or
    /// payable changes when the context is saved.
    /// </summary>
    public async Task AddPaymentAsync(FinancialPayment payment, CancellationToken ct = default)
    {
        await _dbContext.Set<FinancialPayment>().AddAsync(payment, ct);
    }

    public async Task<IList<FinancialPayable>> ListPayablesAsync(long companyId, CancellationToken ct = default)
    {
        // Sorts payables by earliest due date first. For the same due date, the most recently
        // created payable comes first, judged by its higher Id.
        return await _dbContext.Set<FinancialPayable>()
            .AsNoTracking()
            .AsSplitQuery()
            .Include(item => item.Lines.Where(line => line.Active))
            .Include(item => item.Payments.Where(payment => payment.Active))
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderBy(item => item.DueDate)
            .ThenByDescending(item => item.Id)
            .ToListAsync(ct);
    }

    public async Task<FinancialPayable?> GetPayableAsync(long id, long companyId, CancellationToken ct = default)
    {
        // This matches GetReceivableAsync: a tracked, split query that loads only active lines and
        // payments, and returns null when the payable is missing, inactive or belongs to another
        // company.
        return await _dbContext.Set<FinancialPayable>()
            .AsSplitQuery()
            .Include(item => item.Lines.Where(line => line.Active))
            .Include(item => item.Payments.Where(payment => payment.Active))
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);
    }

    public async Task AddPayableAsync(FinancialPayable payable, CancellationToken ct = default)
    {
        await _dbContext.Set<FinancialPayable>().AddAsync(payable, ct);
    }
}
