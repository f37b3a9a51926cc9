/*
 * Carries workshop cost inputs together with four result fields. The class computes none of them,
 * so MonthlyCost, ProductiveHours, CostPerHour and SuggestedHourlyRate hold whatever the producer
 * set.
 */
namespace Belnero.Shared.Response.Workshop;

public sealed class ResponseWorkshopCostSettings
{
    public long Id { get; set; }
    /// <summary>
    /// TechnicianCount is the only integer input; the other inputs are decimals.
    /// </summary>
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
    public decimal MonthlyCost { get; set; }
    public decimal ProductiveHours { get; set; }
    public decimal CostPerHour { get; set; }
    public decimal SuggestedHourlyRate { get; set; }
}
