/*
 * A benefit plan of one user in a company, with its provider, policy, dates and a cost split
 * between employer and employee; a null EndDate leaves it open-ended, and Status starts as Active.
 */
namespace Belnero.Backend.Domain.Entities;

public class EmployeeBenefit : BaseEntity
{
    public long CompanyId { get; set; }
    public long UserId { get; set; }
    public User User { get; set; } = null!;
    public string BenefitType { get; set; } = string.Empty;
    public string Provider { get; set; } = string.Empty;
    public string PlanName { get; set; } = string.Empty;
    public string? PolicyNumber { get; set; }
    public DateTime? EnrollmentDate { get; set; }
    public DateTime EffectiveDate { get; set; }
    public DateTime? EndDate { get; set; }
    public decimal EmployerCost { get; set; }
    public decimal EmployeeCost { get; set; }
    public bool PayrollDeduction { get; set; }
    public string Status { get; set; } = "Active";
    public string? Notes { get; set; }
}
