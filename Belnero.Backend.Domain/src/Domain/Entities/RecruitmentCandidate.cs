/*
 * Tracks a recruitment candidate for a company, optionally tied to a job opening and its current
 * pipeline stage, and starting in "New" status.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class RecruitmentCandidate : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public long? JobOpeningId { get; set; }
    public RecruitmentJobOpening? JobOpening { get; set; }
    public long? CurrentStageId { get; set; }
    public RecruitmentPipelineStage? CurrentStage { get; set; }
    /// <summary>
    /// ConvertedUserId, ConvertedUser and ConvertedAt are nullable and are null on a new candidate;
    /// they are separate fields, and nothing in this class ties them to Status.
    /// </summary>
    public long? ConvertedUserId { get; set; }
    public User? ConvertedUser { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string? Phone { get; set; }
    public string Status { get; set; } = "New";
    public string? Source { get; set; }
    public decimal? ExpectedSalary { get; set; }
    public DateTime? AvailableFrom { get; set; }
    public string? ResumeUrl { get; set; }
    public string? LinkedinUrl { get; set; }
    public string? PortfolioUrl { get; set; }
    public string? Notes { get; set; }
    public DateTime? ConvertedAt { get; set; }
}
