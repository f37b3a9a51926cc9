/*
 * Flat monthly payroll record for one employee, keyed by competence year and month, with the
 * employee's identity repeated beside the amounts.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponseEmployeePayrollRecord
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public Guid UserIdentifier { get; set; }
    public string EmployeeName { get; set; } = string.Empty;
    public string EmployeeEmail { get; set; } = string.Empty;
    public int CompetenceYear { get; set; }
    public int CompetenceMonth { get; set; }
    /// <summary>
    /// Every amount, GrossPay and NetPay included, is a stored decimal. The class computes no
    /// totals, so agreement between the amounts depends on whoever fills them.
    /// </summary>
    public decimal BaseSalary { get; set; }
    public decimal Earnings { get; set; }
    public decimal OvertimeAmount { get; set; }
    public decimal BonusAmount { get; set; }
    public decimal BenefitDeductions { get; set; }
    public decimal TaxDeductions { get; set; }
    public decimal OtherDeductions { get; set; }
    public decimal GrossPay { get; set; }
    public decimal NetPay { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime? PaymentDate { get; set; }
    public string? Notes { get; set; }
    public DateTimeOffset RegisterDate { get; set; }
    public bool Active { get; set; }
}
