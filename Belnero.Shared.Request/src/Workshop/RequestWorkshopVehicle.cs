namespace Belnero.Shared.Request.Workshop;

public sealed class RequestWorkshopVehicle
{
    public long Id { get; set; }
    public long CustomerId { get; set; }
    public string Plate { get; set; } = string.Empty;
    public string Brand { get; set; } = string.Empty;
    public string Model { get; set; } = string.Empty;
    public int? Year { get; set; }
    public string Segment { get; set; } = "Automoveis";
    public string? Vin { get; set; }
    public int? Mileage { get; set; }
    public string? Notes { get; set; }
}
