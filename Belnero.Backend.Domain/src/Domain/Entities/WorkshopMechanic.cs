/*
 * Holds a workshop mechanic with an optional specialty, a commission percent and a productivity
 * target.
 */
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestWorkshopMechanic))]
[MapTo(typeof(ResponseWorkshopMechanic))]
public sealed class WorkshopMechanic : BaseEntity
{
    public long CompanyId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Specialty { get; set; }
    public decimal CommissionPercent { get; set; }
    /// <summary>
    /// The productivity target defaults to 80 percent; commission starts at zero.
    /// </summary>
    public decimal ProductivityTargetPercent { get; set; } = 80m;
}
