/*
 * Tracks one checklist item of an onboarding plan, starting as "Pending", with a nullable due date
 * and a CompletedAt that stays null until it is set.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class OnboardingChecklistItem : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public long PlanId { get; set; }
    public OnboardingPlan? Plan { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Category { get; set; }
    public string Status { get; set; } = "Pending";
    public DateTime? DueDate { get; set; }
    public DateTime? CompletedAt { get; set; }
    public string? Notes { get; set; }
}
