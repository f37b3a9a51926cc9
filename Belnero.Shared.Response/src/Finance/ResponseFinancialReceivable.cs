namespace Belnero.Shared.Response.Finance;

public sealed class ResponseFinancialReceivable
{
    public long Id { get; set; }
    public string ReceivableNumber { get; set; } = string.Empty;
    public string SourceType { get; set; } = string.Empty;
    public long? SourceId { get; set; }
    public string CustomerType { get; set; } = string.Empty;
    public long? CustomerId { get; set; }
    public string CustomerName { get; set; } = string.Empty;
    public string? CustomerDocument { get; set; }
    public DateTime IssueDate { get; set; }
    public DateTime DueDate { get; set; }
    public string Description { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string Currency { get; set; } = string.Empty;
    public decimal TotalAmount { get; set; }
    public decimal PaidAmount { get; set; }
    public decimal BalanceAmount { get; set; }
    public string? PaymentTerms { get; set; }
    public string? Notes { get; set; }
    public List<ResponseFinancialReceivableLine> Lines { get; set; } = [];
    public List<ResponseFinancialPayment> Payments { get; set; } = [];
}

public sealed class ResponseFinancialReceivableLine
{
    public long Id { get; set; }
    public long? ServiceItemId { get; set; }
    public string Description { get; set; } = string.Empty;
    public decimal Quantity { get; set; }
    public decimal UnitAmount { get; set; }
    public decimal TotalAmount { get; set; }
    public string? SourceType { get; set; }
    public long? SourceId { get; set; }
}

public sealed class ResponseFinancialPayment
{
    public long Id { get; set; }
    public DateTime PaidAt { get; set; }
    public decimal Amount { get; set; }
    public string Method { get; set; } = string.Empty;
    public string? Reference { get; set; }
    public string? Notes { get; set; }
}
