namespace Belnero.Shared.Response.Commercial;

public sealed class ResponseCommercialOpportunity
{
    public long Id { get; set; }
    public long? CustomerId { get; set; }
    public long? ContactId { get; set; }
    public string OpportunityNumber { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Stage { get; set; } = string.Empty;
    public string Source { get; set; } = string.Empty;
    public int Probability { get; set; }
    public decimal EstimatedAmount { get; set; }
    public string Currency { get; set; } = string.Empty;
    public DateTime? ExpectedCloseDate { get; set; }
    public DateTime? ClosedAt { get; set; }
    public string? LostReason { get; set; }
    public string? Description { get; set; }
    public string? NextStep { get; set; }
    public string? Notes { get; set; }
}
