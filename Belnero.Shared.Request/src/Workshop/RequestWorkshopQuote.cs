namespace Belnero.Shared.Request.Workshop;

public sealed class RequestWorkshopQuote
{
    public long Id { get; set; }
    public long CustomerId { get; set; }
    public long? VehicleId { get; set; }
    public long? MechanicId { get; set; }
    public long? PriceTableId { get; set; }
    public DateTime ValidUntil { get; set; }
    public string Status { get; set; } = string.Empty;
    public decimal DiscountAmount { get; set; }
    public bool GenerateReceivable { get; set; }
    public string? Notes { get; set; }
    public List<RequestWorkshopQuoteLine> Lines { get; set; } = [];
}

public sealed class RequestWorkshopQuoteLine
{
    public string ItemType { get; set; } = string.Empty;
    public long? ServiceId { get; set; }
    public long? ProductId { get; set; }
    public string? Description { get; set; }
    public decimal Quantity { get; set; }
    public decimal StandardHours { get; set; }
    public decimal HourlyRate { get; set; }
    public decimal UnitCost { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal MarkupPercent { get; set; }
    public decimal DiscountPercent { get; set; }
}
