/*
 * Onboarding of one user in a company with an optional owner user; it starts as Draft, with
 * invitation and completion times null until set.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class OnboardingPlan : BaseEntity
{
    public long CompanyId { get; set; }
    public long UserId { get; set; }
    public User User { get; set; } = null!;
    public long? OwnerUserId { get; set; }
    public User? OwnerUser { get; set; }
    public string Status { get; set; } = "Draft";
    public DateTime AdmissionDate { get; set; }
    public DateTime? InvitationSentAt { get; set; }
    public DateTime? CompletedAt { get; set; }
    public string? Notes { get; set; }
}
