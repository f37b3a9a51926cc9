/*
 * Defines a payroll rubric by code and name, with a nullable CompanyId, so a rubric can exist
 * without a company. Its boolean flags mark whether it is a system, mandatory or tax rubric,
 * whether it affects net pay, and which of INSS, IRRF, FGTS, thirteenth salary and vacation it
 * bears on.
 */
namespace Belnero.Backend.Domain.Entities;

public class PayrollRubric : BaseEntity
{
    public long? CompanyId { get; set; }
    public Company? Company { get; set; }

    /// <summary>
    /// These four strings default to empty rather than null, and every boolean below defaults to
    /// false.
    /// </summary>
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string RubricType { get; set; } = string.Empty;
    public string CalculationType { get; set; } = string.Empty;
    public bool IsSystem { get; set; }
    public bool IsMandatory { get; set; }
    public bool IsTax { get; set; }
    public bool AffectsNetPay { get; set; }
    public bool IncidesInss { get; set; }
    public bool IncidesIrrf { get; set; }
    public bool IncidesFgts { get; set; }
    public bool IncidesThirteenthSalary { get; set; }
    public bool IncidesVacation { get; set; }
    public string? ESocialNatureCode { get; set; }
    public string? Notes { get; set; }
}
