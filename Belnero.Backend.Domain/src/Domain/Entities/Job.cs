/*
 * Defines a job position, optionally scoped to a company through the nullable CompanyId. The
 * MapFrom and MapTo attributes pair it with RequestJob and ResponseJob.
 */
using Belnero.Shared.Request.Job;
using Belnero.Shared.Response.Job;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestJob))]
[MapTo(typeof(ResponseJob))]
public class Job : BaseEntity
{
    public string? Name { get; set; }
    public string? Code { get; set; }
    public string? Description { get; set; }
    public string? Department { get; set; }
    public string? Level { get; set; }
    public string? JobType { get; set; }
    public string? SalaryGrade { get; set; }
    public decimal? MinSalary { get; set; }
    public decimal? MaxSalary { get; set; }
    public int? RequiredExperienceYears { get; set; }
    public string? RequiredEducation { get; set; }
    public string? SkillsRequired { get; set; }
    public string? Responsibilities { get; set; }
    public int? DisplayOrder { get; set; }
    public string? Notes { get; set; }
    /// <summary>
    /// IsStatusActive defaults to true, so a new job counts as active unless it is set otherwise,
    /// while every descriptive field is nullable.
    /// </summary>
    public bool IsStatusActive { get; set; } = true;
    public long? CompanyId { get; set; }
    public Company? Company { get; set; }
    /// <summary>
    /// The three collections start empty through collection expressions. Users is a relation kept
    /// separate from UserCompanyJobs and JobAssignments.
    /// </summary>
    public ICollection<UserCompanyJob> UserCompanyJobs { get; set; } = [];
    public ICollection<User> Users { get; set; } = [];
    public ICollection<JobAssignment> JobAssignments { get; set; } = [];
}
