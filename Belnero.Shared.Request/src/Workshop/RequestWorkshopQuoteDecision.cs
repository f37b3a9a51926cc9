namespace Belnero.Shared.Request.Workshop;

public sealed class RequestWorkshopQuoteDecision
{
    public bool Approved { get; set; }
    public string? CustomerName { get; set; }
    public string? Notes { get; set; }
}
