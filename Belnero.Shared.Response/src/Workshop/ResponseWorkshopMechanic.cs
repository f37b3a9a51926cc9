/*
 * Mechanic entry with a name, an optional specialty and two percentage values stored as decimals.
 */
namespace Belnero.Shared.Response.Workshop;

public sealed class ResponseWorkshopMechanic
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Specialty { get; set; }
    public decimal CommissionPercent { get; set; }
    public decimal ProductivityTargetPercent { get; set; }
}
