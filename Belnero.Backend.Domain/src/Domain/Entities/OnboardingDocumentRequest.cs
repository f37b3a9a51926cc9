/*
 * Tracks a document requested under an onboarding plan; Required defaults to true and Status to
 * "Pending", while ReceivedAt and FileUrl stay null until they are set.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class OnboardingDocumentRequest : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public long PlanId { get; set; }
    public OnboardingPlan? Plan { get; set; }
    public string DocumentName { get; set; } = string.Empty;
    public bool Required { get; set; } = true;
    public string Status { get; set; } = "Pending";
    public DateTime? DueDate { get; set; }
    public DateTime? ReceivedAt { get; set; }
    public string? FileUrl { get; set; }
    public string? Notes { get; set; }
}
