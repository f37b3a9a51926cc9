/*
 * Schedules one interview of a recruitment candidate within a company. It holds the interview
 * type, start time, length, place or link, status and notes, with defaults of a Behavioral type,
 * 60 minutes and Scheduled status.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class RecruitmentInterview : BaseEntity
{
    public long CompanyId { get; set; }
    public Company Company { get; set; } = null!;

    public long CandidateId { get; set; }
    public RecruitmentCandidate Candidate { get; set; } = null!;

    /// <summary>
    /// The interviewer is optional, so this id may be null while the navigation is typed
    /// non-nullable.
    /// </summary>
    public long? InterviewerUserId { get; set; }
    public User InterviewerUser { get; set; } = null!;

    public string InterviewType { get; set; } = "Behavioral";
    public DateTime ScheduledAt { get; set; }
    public int DurationMinutes { get; set; } = 60;
    /// <summary>
    /// Starts null despite the non-nullable type.
    /// </summary>
    public string LocationOrLink { get; set; } = null!;
    public string Status { get; set; } = "Scheduled";
    public string Notes { get; set; } = null!;
}
