/*
 * Describes one payroll rubric by its code, its name, two type strings and a set of boolean flags.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponsePayrollRubric
{
    public long Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string RubricType { get; set; } = string.Empty;
    public string CalculationType { get; set; } = string.Empty;
    /// <summary>
    /// Each flag is set on its own, and the class enforces no combination among them.
    /// </summary>
    public bool IsSystem { get; set; }
    public bool IsMandatory { get; set; }
    public bool IsTax { get; set; }
    public bool AffectsNetPay { get; set; }
    public bool IncidesInss { get; set; }
    public bool IncidesIrrf { get; set; }
    public bool IncidesFgts { get; set; }
    public bool IncidesThirteenthSalary { get; set; }
    public bool IncidesVacation { get; set; }
    /// <summary>
    /// ESocialNatureCode and Notes are the only nullable members.
    /// </summary>
    public string? ESocialNatureCode { get; set; }
    public string? Notes { get; set; }
}
