namespace Belnero.Shared.Response.Finance;

public sealed class ResponseFinancialPayable
{
    public long Id { get; set; }
    public string PayableNumber { get; set; } = string.Empty;
    public string SourceType { get; set; } = string.Empty;
    public long? SourceId { get; set; }
    public string VendorType { get; set; } = string.Empty;
    public long? VendorId { get; set; }
    public string VendorName { get; set; } = string.Empty;
    public string? VendorDocument { get; set; }
    public string? FiscalDocumentNumber { get; set; }
    public DateTime IssueDate { get; set; }
    public DateTime DueDate { get; set; }
    public DateTime? CompetenceDate { get; set; }
    public string Description { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string Currency { get; set; } = string.Empty;
    public decimal TotalAmount { get; set; }
    public decimal PaidAmount { get; set; }
    public decimal BalanceAmount { get; set; }
    public string? PaymentTerms { get; set; }
    public string? CostCenter { get; set; }
    public string? Category { get; set; }
    public string? Notes { get; set; }
    public List<ResponseFinancialPayableLine> Lines { get; set; } = [];
    public List<ResponseFinancialPayablePayment> Payments { get; set; } = [];
}

public sealed class ResponseFinancialPayableLine
{
    public long Id { get; set; }
    public string Description { get; set; } = string.Empty;
    public decimal Quantity { get; set; }
    public decimal UnitAmount { get; set; }
    public decimal TotalAmount { get; set; }
    public string? CostCenter { get; set; }
    public string? Category { get; set; }
    public string? SourceType { get; set; }
    public long? SourceId { get; set; }
}

public sealed class ResponseFinancialPayablePayment
{
    public long Id { get; set; }
    public DateTime PaidAt { get; set; }
    public decimal Amount { get; set; }
    public string Method { get; set; } = string.Empty;
    public string? Reference { get; set; }
    public string? Notes { get; set; }
}
