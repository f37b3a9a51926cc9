/*
 * Holds a company's monthly workshop cost inputs and capacity and pricing assumptions.
 */
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestWorkshopCostSettings))]
[MapTo(typeof(ResponseWorkshopCostSettings), Ignore = new[] { "MonthlyCost", "ProductiveHours", "CostPerHour", "SuggestedHourlyRate" })]
public sealed class WorkshopCostSettings : BaseEntity
{
    public long CompanyId { get; set; }
    public decimal FixedCosts { get; set; }
    public decimal PayrollCosts { get; set; }
    public decimal VariableCosts { get; set; }
    public decimal OtherCosts { get; set; }
    // Defaults are one technician, 22 working days, 8 hours a day, 75 percent productivity and a
    // 20 percent desired margin. Tax starts at zero.
    public int TechnicianCount { get; set; } = 1;
    public decimal WorkingDaysPerMonth { get; set; } = 22m;
    public decimal HoursPerDay { get; set; } = 8m;
    public decimal ProductivityPercent { get; set; } = 75m;
    public decimal DesiredMarginPercent { get; set; } = 20m;
    public decimal TaxPercent { get; set; }
}
