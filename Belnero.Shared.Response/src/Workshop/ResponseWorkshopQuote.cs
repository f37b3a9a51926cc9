/*
 * Shapes a workshop quote and its lines. The quote repeats the display names of its customer,
 * vehicle, mechanic and price table beside their ids, and the vehicle, mechanic and price table
 * are optional. Every amount on the quote and on each line is a stored value; neither class
 * recomputes totals, margins or deviations from the others.
 */
namespace Belnero.Shared.Response.Workshop;

public sealed class ResponseWorkshopQuote
{
    public long Id { get; set; }
    public string QuoteNumber { get; set; } = string.Empty;
    public long CustomerId { get; set; }
    public string CustomerName { get; set; } = string.Empty;
    public long? VehicleId { get; set; }
    public string? VehicleDescription { get; set; }
    public long? MechanicId { get; set; }
    public string? MechanicName { get; set; }
    public long? PriceTableId { get; set; }
    public string? PriceTableName { get; set; }
    public DateTimeOffset IssuedAt { get; set; }
    public DateTimeOffset ValidUntil { get; set; }
    public string Status { get; set; } = string.Empty;
    public decimal ServicesAmount { get; set; }
    public decimal PartsAmount { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal EstimatedCost { get; set; }
    /// <summary>
    /// GrossProfit and GrossMarginPercent are carried as given and are not checked here against
    /// TotalAmount and EstimatedCost.
    /// </summary>
    public decimal GrossProfit { get; set; }
    public decimal GrossMarginPercent { get; set; }
    public bool GenerateReceivable { get; set; }
    public Guid ApprovalToken { get; set; }
    public DateTimeOffset? DecisionAt { get; set; }
    public string? DecisionBy { get; set; }
    public string? Notes { get; set; }
    public int AuditWarningCount { get; set; }
    public List<ResponseWorkshopQuoteLine> Lines { get; set; } = [];
}

public sealed class ResponseWorkshopQuoteLine
{
    public long Id { get; set; }
    /// <summary>
    /// ItemType is a free string, and ServiceId and ProductId are both nullable, so the class does
    /// not force a line to reference exactly one of them.
    /// </summary>
    public string ItemType { get; set; } = string.Empty;
    public long? ServiceId { get; set; }
    public long? ProductId { get; set; }
    public string Description { get; set; } = string.Empty;
    public decimal Quantity { get; set; }
    public decimal StandardHours { get; set; }
    public decimal HourlyRate { get; set; }
    public decimal UnitCost { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal MarkupPercent { get; set; }
    public decimal DiscountPercent { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal BenchmarkAmount { get; set; }
    public decimal DeviationPercent { get; set; }
    public string AuditStatus { get; set; } = string.Empty;
}
