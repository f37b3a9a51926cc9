/*
 * Holds one vehicle owned by a workshop customer, with plate, make, model and optional year, VIN,
 * mileage and notes.
 */
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestWorkshopVehicle))]
[MapTo(typeof(ResponseWorkshopVehicle))]
public sealed class WorkshopVehicle : BaseEntity
{
    public long CompanyId { get; set; }
    /// <summary>
    /// Required owner id; the Customer navigation may be null when it is not loaded.
    /// </summary>
    public long CustomerId { get; set; }
    public WorkshopCustomer? Customer { get; set; }
    public string Plate { get; set; } = string.Empty;
    public string Brand { get; set; } = string.Empty;
    public string Model { get; set; } = string.Empty;
    public int? Year { get; set; }
    public string? Vin { get; set; }
    public int? Mileage { get; set; }
    /// <summary>
    /// Segment defaults to Automoveis.
    /// </summary>
    public string Segment { get; set; } = "Automoveis";
    public string? Notes { get; set; }
}
