namespace Belnero.Shared.Request.Workshop;

public sealed class RequestWorkshopPriceTable
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Segment { get; set; } = string.Empty;
    public decimal HourlyRate { get; set; }
    public decimal PartsMarkupPercent { get; set; }
    public decimal DefaultDiscountPercent { get; set; }
    public bool IsDefault { get; set; }
}
