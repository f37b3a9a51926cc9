/*
 * Stores one line of a receivable, optionally tied to a FinancialServiceItem through the nullable
 * ServiceItemId. Quantity defaults to 1, and TotalAmount is kept as its own stored value rather
 * than computed from Quantity and UnitAmount.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class FinancialReceivableLine : BaseEntity
{
    public long CompanyId { get; set; }
    public long ReceivableId { get; set; }
    public FinancialReceivable? Receivable { get; set; }
    public long? ServiceItemId { get; set; }
    public FinancialServiceItem? ServiceItem { get; set; }
    public string Description { get; set; } = string.Empty;
    public decimal Quantity { get; set; } = 1;
    public decimal UnitAmount { get; set; }
    public decimal TotalAmount { get; set; }
    public string? SourceType { get; set; }
    public long? SourceId { get; set; }
}
