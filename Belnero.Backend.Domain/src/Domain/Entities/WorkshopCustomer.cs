/*
 * Holds a workshop customer of a company, with optional contact data and their vehicles.
 */
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestWorkshopCustomer))]
[MapTo(typeof(ResponseWorkshopCustomer))]
public sealed class WorkshopCustomer : BaseEntity
{
    public long CompanyId { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Type defaults to Individual.
    /// </summary>
    public string Type { get; set; } = "Individual";
    public string? Document { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? Notes { get; set; }
    /// <summary>
    /// Starts empty; WorkshopVehicle.CustomerId points back here.
    /// </summary>
    public IList<WorkshopVehicle> Vehicles { get; set; } = new List<WorkshopVehicle>();
}
