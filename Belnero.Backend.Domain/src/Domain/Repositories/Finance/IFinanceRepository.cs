/*
 * Declares company-scoped storage for financial service items, receivables, payments and payables.
 * Service items and receivables can be listed, fetched, added and updated. Payables can only be
 * listed, fetched and added, and payments can only be added.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Finance;

public interface IFinanceRepository
{
    // Catálogo de serviços financeiros
    Task<IList<FinancialServiceItem>> ListServiceItemsAsync(long companyId, CancellationToken ct = default);
    Task<FinancialServiceItem?> GetServiceItemAsync(long id, long companyId, CancellationToken ct = default);
    Task AddServiceItemAsync(FinancialServiceItem item, CancellationToken ct = default);
    void UpdateServiceItem(FinancialServiceItem item);

    // Contas a receber
    Task<IList<FinancialReceivable>> ListReceivablesAsync(long companyId, CancellationToken ct = default);
    Task<FinancialReceivable?> GetReceivableAsync(long id, long companyId, CancellationToken ct = default);
    /// <summary>
    /// Finds a receivable by a source type string plus a source id instead of its own id; null when
    /// no receivable matches.
    /// </summary>
    Task<FinancialReceivable?> GetReceivableBySourceAsync(long companyId, string sourceType, long sourceId,
        CancellationToken ct = default);
    Task AddReceivableAsync(FinancialReceivable receivable, CancellationToken ct = default);
    void UpdateReceivable(FinancialReceivable receivable);
    /// <summary>
    /// This is the only payment member: no list or get for payments is declared.
    /// </summary>
    Task AddPaymentAsync(FinancialPayment payment, CancellationToken ct = default);

    // Contas a pagar
    Task<IList<FinancialPayable>> ListPayablesAsync(long companyId, CancellationToken ct = default);
    Task<FinancialPayable?> GetPayableAsync(long id, long companyId, CancellationToken ct = default);
    Task AddPayableAsync(FinancialPayable payable, CancellationToken ct = default);
}
