/*
 * Shapes the onboarding view as a board of six lists, one per record kind. Each plan belongs to a
 * user through UserId, and every other record points back to a plan through PlanId. The board only
 * groups records and does not nest them under their plan, so a reader joins children to a plan by
 * matching PlanId to the plan's Id.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponseOnboardingBoard
{
    /// <summary>
    /// Every list starts empty, so a new board exposes empty lists rather than null for sections
    /// left unfilled.
    /// </summary>
    public List<ResponseOnboardingPlan> Plans { get; set; } = [];
    public List<ResponseOnboardingChecklistItem> Checklist { get; set; } = [];
    public List<ResponseOnboardingDocumentRequest> Documents { get; set; } = [];
    public List<ResponseOnboardingTask> Tasks { get; set; } = [];
    public List<ResponseOnboardingPolicyAcceptance> Policies { get; set; } = [];
    public List<ResponseOnboardingJourneyStep> Journey { get; set; } = [];
}

public sealed class ResponseOnboardingPlan
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public string Status { get; set; } = string.Empty;
    /// <summary>
    /// AdmissionDate is the plan's only non-nullable date; the invitation and completion timestamps
    /// stay null until set.
    /// </summary>
    public DateTime AdmissionDate { get; set; }
    public DateTime? InvitationSentAt { get; set; }
    public DateTime? CompletedAt { get; set; }
    public string? Notes { get; set; }
}

public sealed class ResponseOnboardingChecklistItem
{
    public long Id { get; set; }
    public long PlanId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Category { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime? DueDate { get; set; }
    public DateTime? CompletedAt { get; set; }
    public string? Notes { get; set; }
}

public sealed class ResponseOnboardingDocumentRequest
{
    public long Id { get; set; }
    public long PlanId { get; set; }
    public string DocumentName { get; set; } = string.Empty;
    /// <summary>
    /// Only DocumentName and Status default to empty strings; the dates, FileUrl and Notes stay
    /// null when unset.
    /// </summary>
    public bool Required { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime? DueDate { get; set; }
    public DateTime? ReceivedAt { get; set; }
    public string? FileUrl { get; set; }
    public string? Notes { get; set; }
}

public sealed class ResponseOnboardingTask
{
    public long Id { get; set; }
    public long PlanId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime? DueDate { get; set; }
    public DateTime? CompletedAt { get; set; }
}

public sealed class ResponseOnboardingPolicyAcceptance
{
    public long Id { get; set; }
    public long PlanId { get; set; }
    public string PolicyName { get; set; } = string.Empty;
    public string? PolicyUrl { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime? AcceptedAt { get; set; }
    public string? Notes { get; set; }
}

public sealed class ResponseOnboardingJourneyStep
{
    public long Id { get; set; }
    public long PlanId { get; set; }
    /// <summary>
    /// DayNumber and ScheduledDate are stored independently, and nothing here derives one from the
    /// other.
    /// </summary>
    public int DayNumber { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime? ScheduledDate { get; set; }
    public DateTime? CompletedAt { get; set; }
}
