/*
 * Holds a workshop quote and its lines as persisted entities, and the MapTo attribute links each
 * one to a response type. A quote refers to one customer, and optionally to a vehicle, a mechanic
 * and a price table, through an id plus a navigation property. It holds its lines in Lines, and
 * each line refers back to its quote through QuoteId and Quote. Amount, cost and profit fields are
 * only stored values; nothing in these classes calculates them.
 */
using Belnero.Backend.Domain.Attributes;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Ignore lists response member names as plain strings, so the compiler does not catch a rename on
/// the response type.
/// </summary>
[MapTo(typeof(ResponseWorkshopQuote),
    Ignore =
    [
        "CustomerName", "VehicleDescription", "MechanicName", "PriceTableName", "Lines",
        "GrossMarginPercent", "AuditWarningCount"
    ])]
public sealed class WorkshopQuote : BaseEntity
{
    public long CompanyId { get; set; }
    public string QuoteNumber { get; set; } = string.Empty;
    public long CustomerId { get; set; }
    /// <summary>
    /// The null! initializer only silences the nullable warning: the reference stays null until
    /// something assigns it, even though CustomerId is a non-nullable long.
    /// </summary>
    public WorkshopCustomer Customer { get; set; } = null!;
    public long? VehicleId { get; set; }
    public WorkshopVehicle? Vehicle { get; set; }
    public long? MechanicId { get; set; }
    public WorkshopMechanic? Mechanic { get; set; }
    public long? PriceTableId { get; set; }
    public WorkshopPriceTable? PriceTable { get; set; }
    public DateTimeOffset IssuedAt { get; set; } = DateTimeOffset.UtcNow;
    /// <summary>
    /// IssuedAt and ValidUntil each read the clock on their own, so an object created at 10:00 UTC
    /// on day 1 gets a ValidUntil near 10:00 UTC on day 8.
    /// </summary>
    public DateTimeOffset ValidUntil { get; set; } = DateTimeOffset.UtcNow.AddDays(7);
    public string Status { get; set; } = "Draft";
    public decimal ServicesAmount { get; set; }
    public decimal PartsAmount { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal EstimatedCost { get; set; }
    public decimal GrossProfit { get; set; }
    public bool GenerateReceivable { get; set; } = true;
    /// <summary>
    /// Each new instance draws its own random Guid unless the value is overwritten.
    /// </summary>
    public Guid ApprovalToken { get; set; } = Guid.NewGuid();
    public DateTimeOffset? DecisionAt { get; set; }
    public string? DecisionBy { get; set; }
    public string? Notes { get; set; }

    public IList<WorkshopQuoteLine> Lines { get; set; } = new List<WorkshopQuoteLine>();
}

[MapTo(typeof(ResponseWorkshopQuoteLine))]
public sealed class WorkshopQuoteLine : BaseEntity
{
    public long CompanyId { get; set; }
    public long QuoteId { get; set; }
    public WorkshopQuote Quote { get; set; } = null!;
    public long? ServiceId { get; set; }
    public WorkshopService? Service { get; set; }
    public long? ProductId { get; set; }
    public string ItemType { get; set; } = "Service";
    public string Description { get; set; } = string.Empty;
    public decimal Quantity { get; set; } = 1;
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
    public string AuditStatus { get; set; } = "Ok";
}
