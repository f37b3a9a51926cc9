/*
 * Holds one onboarding plan task with an optional responsible user, starting as "Pending"; DueDate
 * and CompletedAt are nullable, and Status is not derived from them.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class OnboardingTask : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public long PlanId { get; set; }
    public OnboardingPlan? Plan { get; set; }
    public long? ResponsibleUserId { get; set; }
    public User? ResponsibleUser { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string Status { get; set; } = "Pending";
    public DateTime? DueDate { get; set; }
    public DateTime? CompletedAt { get; set; }
}
