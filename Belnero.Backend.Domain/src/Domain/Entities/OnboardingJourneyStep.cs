/*
 * Holds one step of an onboarding plan's journey, keyed by DayNumber, which has no default and so
 * starts at zero; Status starts as "Planned".
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class OnboardingJourneyStep : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public long PlanId { get; set; }
    public OnboardingPlan? Plan { get; set; }
    public int DayNumber { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string Status { get; set; } = "Planned";
    public DateTime? ScheduledDate { get; set; }
    public DateTime? CompletedAt { get; set; }
}
