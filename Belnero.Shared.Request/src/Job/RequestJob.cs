/*
 * Job payload. Name and code default to empty, and the job is active by default. The company,
 * ordering, experience and text fields are all optional.
 */
namespace Belnero.Shared.Request.Job;

public class RequestJob
{
    public long Id { get; set; }
    public long? CompanyId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Code { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string? Department { get; set; }
    public string? Level { get; set; }
    public string? JobType { get; set; }
    public string? SalaryGrade { get; set; }
    /// <summary>
    /// Both salary bounds are nullable decimals, so either bound can be sent without the other.
    /// </summary>
    public decimal? MinSalary { get; set; }
    public decimal? MaxSalary { get; set; }
    public int? RequiredExperienceYears { get; set; }
    public string? RequiredEducation { get; set; }
    public string? SkillsRequired { get; set; }
    public string? Responsibilities { get; set; }
    public bool IsStatusActive { get; set; } = true;
    public int? DisplayOrder { get; set; }
    public string? Notes { get; set; }
}
