namespace Belnero.Shared.Response.Commercial;

public sealed class ResponseCommercialServiceOrder
{
    public long Id { get; set; }
    public long CustomerId { get; set; }
    public long? ContactId { get; set; }
    public long? OpportunityId { get; set; }
    public long? FinancialReceivableId { get; set; }
    public string OrderNumber { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string ServiceType { get; set; } = string.Empty;
    public string Priority { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public DateTime RequestedAt { get; set; }
    public DateTime? ScheduledAt { get; set; }
    public DateTime? DueAt { get; set; }
    public DateTime? StartedAt { get; set; }
    public DateTime? CompletedAt { get; set; }
    public long? AssignedToUserId { get; set; }
    public string? Location { get; set; }
    public decimal EstimatedAmount { get; set; }
    public decimal ActualAmount { get; set; }
    public string Currency { get; set; } = string.Empty;
    public bool GenerateReceivable { get; set; }
    public DateTime? ReceivableDueDate { get; set; }
    public string? Resolution { get; set; }
    public string? Notes { get; set; }
}
