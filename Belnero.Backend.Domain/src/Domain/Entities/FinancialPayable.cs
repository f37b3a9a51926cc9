/*
 * Holds a company's account payable as three entities: the payable header, its itemised lines and
 * the payments recorded against it. Lines and payments point back to the header through PayableId,
 * and each also carries its own CompanyId. Status, source type, vendor type, currency and payment
 * method are free strings with string defaults, not enums.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class FinancialPayable : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public long? SourceId { get; set; }
    public string PayableNumber { get; set; } = string.Empty;
    /// <summary>
    /// SourceType defaults to "Manual" and SourceId is nullable, so a manually entered payable can
    /// exist without any source record.
    /// </summary>
    public string SourceType { get; set; } = "Manual";
    public string VendorType { get; set; } = "Supplier";
    public long? VendorId { get; set; }
    public string VendorName { get; set; } = string.Empty;
    public string? VendorDocument { get; set; }
    public string? FiscalDocumentNumber { get; set; }
    /// <summary>
    /// Both dates default to the UTC time when the object is constructed, not the time it is saved.
    /// </summary>
    public DateTime IssueDate { get; set; } = DateTime.UtcNow;
    public DateTime DueDate { get; set; } = DateTime.UtcNow;
    public DateTime? CompetenceDate { get; set; }
    public string Description { get; set; } = string.Empty;
    public string Status { get; set; } = "Open";
    public decimal TotalAmount { get; set; }
    public decimal PaidAmount { get; set; }
    /// <summary>
    /// PaidAmount and BalanceAmount are plain stored values, and nothing in this class derives them
    /// from TotalAmount or from Payments.
    /// </summary>
    public decimal BalanceAmount { get; set; }
    public string Currency { get; set; } = "BRL";
    public string? PaymentTerms { get; set; }
    public string? CostCenter { get; set; }
    public string? Category { get; set; }
    public string? Notes { get; set; }

    /// <summary>
    /// Both collections start empty on a new instance.
    /// </summary>
    public IList<FinancialPayableLine> Lines { get; set; } = new List<FinancialPayableLine>();
    public IList<FinancialPayablePayment> Payments { get; set; } = new List<FinancialPayablePayment>();
}

public sealed class FinancialPayableLine : BaseEntity
{
    public long CompanyId { get; set; }
    public long PayableId { get; set; }
    public FinancialPayable? Payable { get; set; }
    public string Description { get; set; } = string.Empty;
    /// <summary>
    /// Quantity defaults to 1, and TotalAmount is stored as its own value rather than computed from
    /// Quantity and UnitAmount.
    /// </summary>
    public decimal Quantity { get; set; } = 1;
    public decimal UnitAmount { get; set; }
    public decimal TotalAmount { get; set; }
    public string? CostCenter { get; set; }
    public string? Category { get; set; }
    public string? SourceType { get; set; }
    public long? SourceId { get; set; }
}

public sealed class FinancialPayablePayment : BaseEntity
{
    public long CompanyId { get; set; }
    public long PayableId { get; set; }
    public FinancialPayable? Payable { get; set; }
    public DateTime PaidAt { get; set; } = DateTime.UtcNow;
    public decimal Amount { get; set; }
    public string Method { get; set; } = "Pix";
    public string? Reference { get; set; }
    public string? Notes { get; set; }
}
