/*
 * Records one payment against a receivable, linked by ReceivableId, with PaidAt defaulting to
 * construction time in UTC and Method defaulting to "Cash" rather than the "Pix" used on payable
 * payments.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class FinancialPayment : BaseEntity
{
    public long CompanyId { get; set; }
    public long ReceivableId { get; set; }
    public FinancialReceivable? Receivable { get; set; }
    public DateTime PaidAt { get; set; } = DateTime.UtcNow;
    public decimal Amount { get; set; }
    public string Method { get; set; } = "Cash";
    public string? Reference { get; set; }
    public string? Notes { get; set; }
}
