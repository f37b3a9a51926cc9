/*
 * Records a service order that a company runs for a customer, which can also point to a contact,
 * an opportunity and a receivable. Priority and Status are stored as enum member names in text,
 * starting at Normal and Open. The date fields follow the order from request through schedule,
 * due, start and completion.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class CommercialServiceOrder : BaseEntity
{
    public long CompanyId { get; set; }
    public Company Company { get; set; } = null!;
    public long CustomerId { get; set; }
    public CommercialCustomer Customer { get; set; } = null!;
    public long? ContactId { get; set; }
    public CommercialContact? Contact { get; set; }
    public long? OpportunityId { get; set; }
    public CommercialOpportunity? Opportunity { get; set; }
    /// <summary>
    /// Only the receivable id is kept; this entity declares no navigation property for it.
    /// </summary>
    public long? FinancialReceivableId { get; set; }
    public string OrderNumber { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string ServiceType { get; set; } = "General";
    public string Priority { get; set; } = CommercialServiceOrderPriority.Normal.ToString();
    public string Status { get; set; } = CommercialServiceOrderStatus.Open.ToString();
    /// <summary>
    /// Defaults to the UTC time at which the object is constructed, not local time.
    /// </summary>
    public DateTime RequestedAt { get; set; } = DateTime.UtcNow;
    public DateTime? ScheduledAt { get; set; }
    public DateTime? DueAt { get; set; }
    public DateTime? StartedAt { get; set; }
    public DateTime? CompletedAt { get; set; }
    public long? AssignedToUserId { get; set; }
    public string? Location { get; set; }
    public decimal EstimatedAmount { get; set; }
    public decimal ActualAmount { get; set; }
    public string Currency { get; set; } = "BRL";
    public bool GenerateReceivable { get; set; }
    public DateTime? ReceivableDueDate { get; set; }
    public string? Resolution { get; set; }
    public string? Notes { get; set; }
}
