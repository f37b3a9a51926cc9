/*
 * Describes one open position a company recruits for, optionally linked to a Job. It holds text
 * fields for department, location, description, requirements and benefits, plus work mode,
 * contract type, headcount, salary range, status and open and close times.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class RecruitmentJobOpening : BaseEntity
{
    public long CompanyId { get; set; }
    public Company Company { get; set; } = null!;

    /// <summary>
    /// Optional link; an opening can exist with no Job row.
    /// </summary>
    public long? JobId { get; set; }
    public Job Job { get; set; } = null!;

    public string Title { get; set; } = string.Empty;
    public string Department { get; set; } = null!;
    public string Location { get; set; } = null!;
    /// <summary>
    /// Defaults on a new instance are OnSite, CLT, one opening and Draft status.
    /// </summary>
    public string WorkMode { get; set; } = "OnSite";
    public string EmploymentType { get; set; } = "CLT";
    public int Headcount { get; set; } = 1;
    /// <summary>
    /// Both salary bounds are nullable, so either side of the range can be left open.
    /// </summary>
    public decimal? SalaryMin { get; set; }
    public decimal? SalaryMax { get; set; }
    public string Status { get; set; } = "Draft";
    /// <summary>
    /// Both stay null until set.
    /// </summary>
    public DateTime? OpenedAt { get; set; }
    public DateTime? ClosedAt { get; set; }
    public string Description { get; set; } = null!;
    public string Requirements { get; set; } = null!;
    public string Benefits { get; set; } = null!;
}
