namespace Belnero.Shared.Request.Workshop;

public sealed class RequestWorkshopCostSettings
{
    public long Id { get; set; }
    public int TechnicianCount { get; set; }
    public decimal WorkingDaysPerMonth { get; set; }
    public decimal HoursPerDay { get; set; }
    public decimal ProductivityPercent { get; set; }
    public decimal FixedCosts { get; set; }
    public decimal PayrollCosts { get; set; }
    public decimal VariableCosts { get; set; }
    public decimal OtherCosts { get; set; }
    public decimal TaxPercent { get; set; }
    public decimal DesiredMarginPercent { get; set; }
}
