/*
 * Reads and stages fiscal data for one company through a single EF Core context: integration
 * profiles, fiscal documents with their items, ledger entries and SPED Fiscal batches. Every query
 * filters on the company id and on the Active flag, so inactive rows are never returned. List
 * methods read without change tracking, while single-entity getters return tracked entities that
 * callers can modify. Add and remove methods only register changes with the context, and nothing
 * reaches the database until that context saves changes.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Fiscal;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class FiscalRepository : IFiscalRepository
{
    /// <summary>
    /// One context is shared by all methods, so entities staged by different methods are saved
    /// together.
    /// </summary>
    private readonly PartnerWordDbContext _dbContext;

    public FiscalRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// Returns an untracked list ordered by document type and then name, which gives a stable order
    /// among profiles of the same type.
    /// </summary>
    public async Task<IList<FiscalIntegrationProfile>> ListProfilesAsync(long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<FiscalIntegrationProfile>()
            .AsNoTracking()
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderBy(item => item.DocumentType)
            .ThenBy(item => item.Name)
            .ToListAsync(ct);
    }

    /// <summary>
    /// The company is loaded with the profile, and the profile is tracked so that edits to it are
    /// saved with the context.
    /// </summary>
    public async Task<FiscalIntegrationProfile?> GetProfileAsync(long id, long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<FiscalIntegrationProfile>()
            .Include(item => item.Company)
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);
    }

    public async Task AddProfileAsync(FiscalIntegrationProfile profile, CancellationToken ct = default)
    {
        await _dbContext.Set<FiscalIntegrationProfile>().AddAsync(profile, ct);
    }

    /// <summary>
    /// The filtered include loads only active items into each document's Items. Documents are
    /// ordered newest first by issue date, and a higher Id wins a tie.
    /// </summary>
    public async Task<IList<FiscalDocument>> ListDocumentsAsync(long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<FiscalDocument>()
            .AsNoTracking()
            .Include(item => item.Items.Where(child => child.Active))
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderByDescending(item => item.IssueDate)
            .ThenByDescending(item => item.Id)
            .ToListAsync(ct);
    }

    /// <summary>
    /// Both period bounds are inclusive and compare full DateTime values, and only NFe and NFCe
    /// kinds qualify. With includeDraftDocuments false, only documents whose Status is "Authorized"
    /// are returned. With true, every status is accepted. The ascending order by issue date and
    /// then Id gives the same sequence on every call for the same data.
    /// </summary>
    public async Task<IList<FiscalDocument>> ListDocumentsForSpedFiscalAsync(
        long companyId,
        DateTime periodStart,
        DateTime periodEnd,
        bool includeDraftDocuments,
        CancellationToken ct = default)
    {
        return await _dbContext.Set<FiscalDocument>()
            .AsNoTracking()
            .Include(item => item.Items.Where(child => child.Active))
            .Where(item => item.CompanyId == companyId
                && item.Active
                && item.IssueDate >= periodStart
                && item.IssueDate <= periodEnd
                && (item.DocumentKind == "NFe" || item.DocumentKind == "NFCe")
                && (includeDraftDocuments || item.Status == "Authorized"))
            .OrderBy(item => item.IssueDate)
            .ThenBy(item => item.Id)
            .ToListAsync(ct);
    }

    /// <summary>
    /// The document is tracked and its Items holds only active items, so inactive items in the
    /// database are not visible through it.
    /// </summary>
    public async Task<FiscalDocument?> GetDocumentAsync(long id, long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<FiscalDocument>()
            .Include(item => item.Items.Where(child => child.Active))
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);
    }

    /// <summary>
    /// A null result means no active document of this company has that access key. If several
    /// match, the query sets no order, so any one of them may be returned.
    /// </summary>
    public async Task<FiscalDocument?> GetDocumentByAccessKeyAsync(long companyId, string accessKey, CancellationToken ct = default)
    {
        return await _dbContext.Set<FiscalDocument>()
            .Include(item => item.Items.Where(child => child.Active))
            .FirstOrDefaultAsync(item => item.CompanyId == companyId && item.Active && item.AccessKey == accessKey, ct);
    }

    public async Task AddDocumentAsync(FiscalDocument document, CancellationToken ct = default)
    {
        await _dbContext.Set<FiscalDocument>().AddAsync(document, ct);
    }

    /// <summary>
    /// This is a physical delete that takes effect when the context saves, unlike the Active flag
    /// that the queries filter on.
    /// </summary>
    public void RemoveDocumentItems(IEnumerable<FiscalDocumentItem> items)
    {
        _dbContext.Set<FiscalDocumentItem>().RemoveRange(items);
    }

    /// <summary>
    /// Untracked and newest first by competence date, with Id breaking ties.
    /// </summary>
    public async Task<IList<AccountingLedgerEntry>> ListLedgerEntriesAsync(long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<AccountingLedgerEntry>()
            .AsNoTracking()
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderByDescending(item => item.CompetenceDate)
            .ThenByDescending(item => item.Id)
            .ToListAsync(ct);
    }

    public async Task<AccountingLedgerEntry?> GetLedgerEntryAsync(long id, long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<AccountingLedgerEntry>()
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);
    }

    public async Task AddLedgerEntryAsync(AccountingLedgerEntry entry, CancellationToken ct = default)
    {
        await _dbContext.Set<AccountingLedgerEntry>().AddAsync(entry, ct);
    }

    /// <summary>
    /// Batches are listed untracked, latest period start first.
    /// </summary>
    public async Task<IList<SpedFiscalBatch>> ListSpedFiscalBatchesAsync(long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<SpedFiscalBatch>()
            .AsNoTracking()
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderByDescending(item => item.PeriodStart)
            .ThenByDescending(item => item.Id)
            .ToListAsync(ct);
    }

    public async Task<SpedFiscalBatch?> GetSpedFiscalBatchAsync(long id, long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<SpedFiscalBatch>()
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);
    }

    public async Task AddSpedFiscalBatchAsync(SpedFiscalBatch batch, CancellationToken ct = default)
    {
        await _dbContext.Set<SpedFiscalBatch>().AddAsync(batch, ct);
    }
}
