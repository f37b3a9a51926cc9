/*
 * Holds one sales opportunity of a company, with an optional customer and contact, a stage, a
 * probability, an estimated amount and closing data. Stage and Source are stored as text and
 * default to the enum member names Qualification and Manual, so the stored values are those names.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class CommercialOpportunity : BaseEntity
{
    public long CompanyId { get; set; }
    public Company Company { get; set; } = null!;
    public long? CustomerId { get; set; }
    public CommercialCustomer? Customer { get; set; }
    public long? ContactId { get; set; }
    public CommercialContact? Contact { get; set; }
    public string OpportunityNumber { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Stage { get; set; } = CommercialOpportunityStage.Qualification.ToString();
    /// <summary>
    /// No range is enforced here; any int is accepted.
    /// </summary>
    public int Probability { get; set; }
    public decimal EstimatedAmount { get; set; }
    public string Source { get; set; } = CommercialOpportunitySource.Manual.ToString();
    public DateTime? ExpectedCloseDate { get; set; }
    public DateTime? ClosedAt { get; set; }
    public string? LostReason { get; set; }
    public string? Description { get; set; }
    public string? NextStep { get; set; }
    public string Currency { get; set; } = "BRL";
    public string? Notes { get; set; }
}
