namespace Belnero.Shared.Request.Workshop;

public sealed class RequestWorkshopMechanic
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Specialty { get; set; }
    public decimal CommissionPercent { get; set; }
    public decimal ProductivityTargetPercent { get; set; }
}
