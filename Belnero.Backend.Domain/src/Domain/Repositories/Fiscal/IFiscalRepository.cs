/*
 * Declares storage for fiscal integration profiles, fiscal documents, accounting ledger entries
 * and SpedFiscal batches. Each kind can be listed and fetched by company id, and added. No member
 * updates a record, but fiscal document items can be removed in bulk.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Fiscal;

public interface IFiscalRepository
{
    Task<IList<FiscalIntegrationProfile>> ListProfilesAsync(long companyId, CancellationToken ct = default);
    Task<FiscalIntegrationProfile?> GetProfileAsync(long id, long companyId, CancellationToken ct = default);
    Task AddProfileAsync(FiscalIntegrationProfile profile, CancellationToken ct = default);

    Task<IList<FiscalDocument>> ListDocumentsAsync(long companyId, CancellationToken ct = default);
    /// <summary>
    /// Filters by two DateTime period bounds and a flag that includes draft documents; the
    /// signature does not fix whether the bounds are inclusive.
    /// </summary>
    Task<IList<FiscalDocument>>
        ListDocumentsForSpedFiscalAsync(
            long companyId,
            DateTime periodStart,
            DateTime periodEnd,
            bool includeDraftDocuments,
            CancellationToken ct = default);
    Task<FiscalDocument?> GetDocumentAsync(long id, long companyId, CancellationToken ct = default);
    /// <summary>
    /// Matches on the access key string instead of the id; null when no document has that key in
    /// the company.
    /// </summary>
    Task<FiscalDocument?> GetDocumentByAccessKeyAsync(long companyId, string accessKey, CancellationToken ct = default);
    Task AddDocumentAsync(FiscalDocument document, CancellationToken ct = default);
    /// <summary>
    /// Takes any enumerable of items and returns synchronously with no result.
    /// </summary>
    void RemoveDocumentItems(IEnumerable<FiscalDocumentItem> items);

    Task<IList<AccountingLedgerEntry>> ListLedgerEntriesAsync(long companyId, CancellationToken ct = default);
    Task<AccountingLedgerEntry?> GetLedgerEntryAsync(long id, long companyId, CancellationToken ct = default);
    Task AddLedgerEntryAsync(AccountingLedgerEntry entry, CancellationToken ct = default);

    Task<IList<SpedFiscalBatch>> ListSpedFiscalBatchesAsync(long companyId, CancellationToken ct = default);
    Task<SpedFiscalBatch?> GetSpedFiscalBatchAsync(long id, long companyId, CancellationToken ct = default);
    Task AddSpedFiscalBatchAsync(SpedFiscalBatch batch, CancellationToken ct = default);
}
