/*
 * Request payloads for a sales opportunity and a service order. Stage, source, service type,
 * priority and status start as fixed text labels, currency starts as BRL, and identifying text
 * starts empty rather than null.
 */
using System.Text.Json.Serialization;

namespace Belnero.Shared.Request.Commercial;

public sealed class RequestCommercialOpportunity
{
    public long Id { get; set; }
    public string OpportunityNumber { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    /// <summary>
    /// Nullable here, unlike the service order's CustomerId, which is a plain long and reads 0 when
    /// omitted.
    /// </summary>
    public long? CustomerId { get; set; }
    public long? ContactId { get; set; }
    public string Stage { get; set; } = "Qualification";
    public string Source { get; set; } = "Manual";
    /// <summary>
    /// A plain int, so 0 when omitted; this type applies no range to it.
    /// </summary>
    public int Probability { get; set; }
    public decimal EstimatedAmount { get; set; }
    public string Currency { get; set; } = "BRL";
    public DateTime? ExpectedCloseDate { get; set; }
    public DateTime? ClosedAt { get; set; }
    /// <summary>
    /// These text fields have no initializer and stay null when absent from the payload.
    /// </summary>
    public string LostReason { get; set; }
    public string Description { get; set; }
    public string NextStep { get; set; }
    public string Notes { get; set; }
}

public sealed class RequestCommercialServiceOrder
{
    public long Id { get; set; }
    public string OrderNumber { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public long CustomerId { get; set; }
    public long? ContactId { get; set; }
    public long? OpportunityId { get; set; }
    public string ServiceType { get; set; } = "General";
    public string Priority { get; set; } = "Normal";
    public string Status { get; set; } = "Open";
    public string Description { get; set; }
    /// <summary>
    /// Set to the UTC time the object is constructed, so a payload that omits it carries its
    /// creation time instead of DateTime's default.
    /// </summary>
    public DateTime RequestedAt { get; set; } = DateTime.UtcNow;
    public DateTime? ScheduledAt { get; set; }
    public DateTime? DueAt { get; set; }
    public DateTime? StartedAt { get; set; }
    public DateTime? CompletedAt { get; set; }
    public long? AssignedToUserId { get; set; }
    public string Location { get; set; }
    public decimal EstimatedAmount { get; set; }
    public decimal ActualAmount { get; set; }
    public string Currency { get; set; } = "BRL";
    public bool GenerateReceivable { get; set; }
    public DateTime? ReceivableDueDate { get; set; }
    public string Resolution { get; set; }
    public string Notes { get; set; }
}
