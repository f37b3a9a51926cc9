/*
 * Holds one job offer made to a recruitment candidate, optionally tied to a Job. It records
 * contract type, salary, start date, status and the sent, accepted and expiry times.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class RecruitmentOffer : BaseEntity
{
    public long CompanyId { get; set; }
    public Company Company { get; set; } = null!;

    public long CandidateId { get; set; }
    public RecruitmentCandidate Candidate { get; set; } = null!;

    public long? JobId { get; set; }
    public Job Job { get; set; } = null!;

    /// <summary>
    /// Starts as CLT with Draft status.
    /// </summary>
    public string ContractType { get; set; } = "CLT";
    public decimal Salary { get; set; }
    public DateTime StartDate { get; set; }
    public string Status { get; set; } = "Draft";
    /// <summary>
    /// These timestamps are nullable and stay null until set.
    /// </summary>
    public DateTime? SentAt { get; set; }
    public DateTime? AcceptedAt { get; set; }
    public DateTime? ExpiresAt { get; set; }
    public string Notes { get; set; } = null!;
}
