/*
 * Pricing arithmetic for a workshop: cost settings give a cost per productive hour and a suggested
 * price, each quote line is priced and checked against a benchmark, and the quote is totalled from
 * its active lines. CalculateQuote reads each line's TotalAmount, so the lines must be calculated
 * first.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Services.Workshop;

public static class WorkshopCalculator
{
    private const decimal StandardPartsMarkupPercent = 30m;
    private const decimal AuditTolerancePercent = 10m;

    public static WorkshopCostResult Calculate(WorkshopCostSettings s)
    {
        var monthlyCost = s.FixedCosts + s.PayrollCosts + s.VariableCosts + s.OtherCosts;
        // For example, 2 technicians, 22 days, 8 hours and 80 percent give 281.6 productive hours;
        // zero hours leave the cost per hour at 0.
        var productiveHours = s.TechnicianCount * s.WorkingDaysPerMonth * s.HoursPerDay * s.ProductivityPercent / 100m;
        var costPerHour = productiveHours > 0 ? monthlyCost / productiveHours : 0;
        // Tax 10 and margin 20 give a divisor of 0.7, so a cost of 100 per hour suggests 142.86; a
        // divisor of zero or less suggests 0.
        var divisor = 1 - (s.TaxPercent + s.DesiredMarginPercent) / 100m;
        var suggested = divisor > 0 ? costPerHour / divisor : 0;
        return new WorkshopCostResult(Round(monthlyCost), Round(productiveHours), Round(costPerHour), Round(suggested));
    }

    public static void CalculateLine(WorkshopQuoteLine line, decimal costPerHour, decimal referenceHourlyRate)
    {
        decimal gross, benchmark;
        if (line.ItemType == "Part")
        {
            // A price is derived only when none is set: a cost of 50 with a 20 percent markup
            // gives 60.
            if (line.UnitPrice <= 0) line.UnitPrice = Round(line.UnitCost * (1 + line.MarkupPercent / 100m));
            gross = line.Quantity * line.UnitPrice;
            benchmark = line.Quantity * line.UnitCost * (1 + StandardPartsMarkupPercent / 100m);
        }
        else
        {
            // Every item type other than Part is priced as labour.
            if (line.UnitCost <= 0) line.UnitCost = Round(line.StandardHours * costPerHour);
            gross = line.Quantity * line.StandardHours * line.HourlyRate;
            benchmark = line.Quantity * line.StandardHours * referenceHourlyRate;
        }

        line.DiscountAmount = Round(gross * line.DiscountPercent / 100m);
        line.TotalAmount = Round(gross - line.DiscountAmount);
        line.BenchmarkAmount = Round(benchmark);
        line.DeviationPercent = line.BenchmarkAmount > 0 ? Round((line.TotalAmount - line.BenchmarkAmount) / line.BenchmarkAmount * 100m) : 0;
        // A deviation of more than 10 percent either way flags the line; exactly 10 stays Ok.
        line.AuditStatus = line.DeviationPercent > AuditTolerancePercent ? "AboveBenchmark"
            : line.DeviationPercent < -AuditTolerancePercent ? "BelowBenchmark"
            : "Ok";
    }

    public static void CalculateQuote(WorkshopQuote q)
    {
        var lines = q.Lines.Where(x => x.Active).ToList();
        q.ServicesAmount = lines.Where(x => x.ItemType == "Service").Sum(x => x.TotalAmount);
        q.PartsAmount = lines.Where(x => x.ItemType == "Part").Sum(x => x.TotalAmount);
        // The quote discount cannot push the total below zero.
        q.TotalAmount = Math.Max(0, q.ServicesAmount + q.PartsAmount - q.DiscountAmount);
        q.EstimatedCost = Round(lines.Sum(x => x.Quantity * x.UnitCost));
        q.GrossProfit = q.TotalAmount - q.EstimatedCost;
    }

    private static decimal Round(decimal value) => decimal.Round(value, 2, MidpointRounding.AwayFromZero);
}
