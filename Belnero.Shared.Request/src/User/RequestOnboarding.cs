namespace Belnero.Shared.Request.User;

/// <summary>
/// The plan is keyed by the user's UserIdentifier, and every item below points to a plan through
/// PlanId.
/// </summary>
public sealed class RequestOnboardingPlan
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    /// <summary>
    /// Plans start as "Draft", while checklist items, document requests, tasks and policy
    /// acceptances start as "Pending".
    /// </summary>
    public string Status { get; set; } = "Draft";
    public DateTime AdmissionDate { get; set; }
    public DateTime? CompletedAt { get; set; }
    public string? Notes { get; set; }
}

public sealed class RequestOnboardingChecklistItem
{
    public long Id { get; set; }
    public long PlanId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Category { get; set; }
    public string Status { get; set; } = "Pending";
    public DateTime? DueDate { get; set; }
    public DateTime? CompletedAt { get; set; }
    public string? Notes { get; set; }
}

public sealed class RequestOnboardingDocumentRequest
{
    public long Id { get; set; }
    public long PlanId { get; set; }
    public string DocumentName { get; set; } = string.Empty;
    /// <summary>
    /// Document requests start as required, so false must be sent to make one optional.
    /// </summary>
    public bool Required { get; set; } = true;
    public string Status { get; set; } = "Pending";
    public DateTime? DueDate { get; set; }
    public DateTime? ReceivedAt { get; set; }
    public string? FileUrl { get; set; }
    public string? Notes { get; set; }
}

public sealed class RequestOnboardingTask
{
    public long Id { get; set; }
    public long PlanId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string Status { get; set; } = "Pending";
    public DateTime? DueDate { get; set; }
    public DateTime? CompletedAt { get; set; }
}

public sealed class RequestOnboardingPolicyAcceptance
{
    public long Id { get; set; }
    public long PlanId { get; set; }
    public string PolicyName { get; set; } = string.Empty;
    public string? PolicyUrl { get; set; }
    public string Status { get; set; } = "Pending";
    public DateTime? AcceptedAt { get; set; }
    public string? Notes { get; set; }
}

public sealed class RequestOnboardingJourneyStep
{
    public long Id { get; set; }
    public long PlanId { get; set; }
    /// <summary>
    /// DayNumber is a plain int that defaults to 0, and journey steps start as "Planned".
    /// </summary>
    public int DayNumber { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string Status { get; set; } = "Planned";
    public DateTime? ScheduledDate { get; set; }
    public DateTime? CompletedAt { get; set; }
}

/// <summary>
/// This carries only the plan id.
/// </summary>
public sealed class RequestSendOnboardingInvite
{
    public long PlanId { get; set; }
}
