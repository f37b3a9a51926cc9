namespace Belnero.Shared.Request.User;

/// <summary>
/// GrossPay and NetPay are not sent: the record computes them from these amounts.
/// </summary>
public sealed class RequestEmployeePayrollRecord
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public int CompetenceYear { get; set; }
    public int CompetenceMonth { get; set; }
    public decimal BaseSalary { get; set; }
    public decimal Earnings { get; set; }
    public decimal OvertimeAmount { get; set; }
    public decimal BonusAmount { get; set; }
    public decimal BenefitDeductions { get; set; }
    public decimal TaxDeductions { get; set; }
    public decimal OtherDeductions { get; set; }
    public string Status { get; set; } = "Draft";
    public DateTime? PaymentDate { get; set; }
    public string? Notes { get; set; }
}
