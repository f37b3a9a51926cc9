/*
 * Records whether a named policy has been accepted under an onboarding plan, starting as "Pending"
 * with AcceptedAt null and PolicyUrl optional.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class OnboardingPolicyAcceptance : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public long PlanId { get; set; }
    public OnboardingPlan? Plan { get; set; }
    public string PolicyName { get; set; } = string.Empty;
    public string Status { get; set; } = "Pending";
    public string? PolicyUrl { get; set; }
    public DateTime? AcceptedAt { get; set; }
    public string? Notes { get; set; }
}
