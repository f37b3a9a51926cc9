/*
 * Turns workshop entities into response objects. Most overloads delegate to generated mappings.
 * Cost settings are combined with WorkshopCalculator results. Quotes get display names from
 * related entities, only their active lines, a margin percentage and a count of audit warnings.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Services.Workshop;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Application.UseCases.Workshop;

internal static class WorkshopMapper
{
    public static ResponseWorkshopCostSettings Map(WorkshopCostSettings settings)
    {
        // Monthly cost, productive hours, cost per hour and suggested rate come from the
        // calculator on each mapping rather than from the entity's own fields.
        var calculated = WorkshopCalculator.Calculate(settings);

        return new ResponseWorkshopCostSettings
        {
            Id = settings.Id,
            TechnicianCount = settings.TechnicianCount,
            WorkingDaysPerMonth = settings.WorkingDaysPerMonth,
            HoursPerDay = settings.HoursPerDay,
            ProductivityPercent = settings.ProductivityPercent,
            FixedCosts = settings.FixedCosts,
            PayrollCosts = settings.PayrollCosts,
            VariableCosts = settings.VariableCosts,
            OtherCosts = settings.OtherCosts,
            TaxPercent = settings.TaxPercent,
            DesiredMarginPercent = settings.DesiredMarginPercent,
            MonthlyCost = calculated.MonthlyCost,
            ProductiveHours = calculated.ProductiveHours,
            CostPerHour = calculated.CostPerHour,
            SuggestedHourlyRate = calculated.SuggestedHourlyRate
        };
    }

    public static ResponseWorkshopPriceTable Map(WorkshopPriceTable item) => item.MapToResponseWorkshopPriceTable();

    public static ResponseWorkshopCustomer Map(WorkshopCustomer item) => item.MapToResponseWorkshopCustomer();

    public static ResponseWorkshopVehicle Map(WorkshopVehicle item) => item.MapToResponseWorkshopVehicle();

    public static ResponseWorkshopMechanic Map(WorkshopMechanic item) => item.MapToResponseWorkshopMechanic();

    public static ResponseWorkshopService Map(WorkshopService item) => item.MapToResponseWorkshopService();

    public static ResponseWorkshopQuote Map(WorkshopQuote item)
    {
        var response = item.MapToResponseWorkshopQuote();
        // A missing customer gives an empty name, while a missing vehicle, mechanic or price table
        // gives null.
        response.CustomerName = item.Customer?.Name ?? string.Empty;
        // Plate P, brand B and model M produce "P - B M".
        response.VehicleDescription = item.Vehicle == null ? null : $"{item.Vehicle.Plate} - {item.Vehicle.Brand} {item.Vehicle.Model}";
        response.MechanicName = item.Mechanic?.Name;
        response.PriceTableName = item.PriceTable?.Name;
        // Inactive lines are dropped, and AuditWarningCount below counts only the lines that
        // remain.
        response.Lines = item.Lines.Where(x => x.Active).Select(x => x.MapToResponseWorkshopQuoteLine()).ToList();
        // A zero or negative total yields 0 instead of dividing. Otherwise a profit of 250 on a
        // total of 1000 gives 25.00, with midpoints rounded away from zero, unlike the default
        // decimal.Round used for the board totals.
        response.GrossMarginPercent = item.TotalAmount <= 0 ? 0 : decimal.Round(item.GrossProfit / item.TotalAmount * 100m, 2, MidpointRounding.AwayFromZero);
        // Any audit status other than the exact text "Ok", including null, counts as a warning.
        response.AuditWarningCount = response.Lines.Count(x => x.AuditStatus != "Ok");
        return response;
    }
}
