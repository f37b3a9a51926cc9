namespace Belnero.Shared.Request.User;

public sealed class RequestEmployeeBenefit
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public string BenefitType { get; set; } = string.Empty;
    public string Provider { get; set; } = string.Empty;
    public string PlanName { get; set; } = string.Empty;
    public string? PolicyNumber { get; set; }
    public DateTime? EnrollmentDate { get; set; }
    /// <summary>
    /// EffectiveDate is non-nullable, while EnrollmentDate and EndDate may be null. Status starts
    /// as "Active", and both costs start at 0.
    /// </summary>
    public DateTime EffectiveDate { get; set; }
    public DateTime? EndDate { get; set; }
    public decimal EmployerCost { get; set; }
    public decimal EmployeeCost { get; set; }
    public bool PayrollDeduction { get; set; }
    public string Status { get; set; } = "Active";
    public string? Notes { get; set; }
}
