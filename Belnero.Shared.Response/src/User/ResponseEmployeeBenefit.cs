/*
 * Flat benefit record for one employee. It repeats the user id, identifier, name and email next to
 * the plan fields instead of nesting a user object.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponseEmployeeBenefit
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public Guid UserIdentifier { get; set; }
    public string EmployeeName { get; set; } = string.Empty;
    public string EmployeeEmail { get; set; } = string.Empty;
    public string BenefitType { get; set; } = string.Empty;
    public string Provider { get; set; } = string.Empty;
    public string PlanName { get; set; } = string.Empty;
    public string? PolicyNumber { get; set; }
    /// <summary>
    /// EnrollmentDate and EndDate are nullable but EffectiveDate is not, so an unset EffectiveDate
    /// holds default(DateTime) rather than null.
    /// </summary>
    public DateTime? EnrollmentDate { get; set; }
    public DateTime EffectiveDate { get; set; }
    public DateTime? EndDate { get; set; }
    public decimal EmployerCost { get; set; }
    public decimal EmployeeCost { get; set; }
    public bool PayrollDeduction { get; set; }
    public string Status { get; set; } = string.Empty;
    public string? Notes { get; set; }
    public DateTimeOffset RegisterDate { get; set; }
    public bool Active { get; set; }
}
