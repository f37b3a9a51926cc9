/*
 * Immutable value bundling a workshop's monthly cost, productive hours and hourly rates.
 */
namespace Belnero.Backend.Domain.Services.Workshop;

public readonly record struct WorkshopCostResult(
    decimal MonthlyCost,
    decimal ProductiveHours,
    decimal CostPerHour,
    decimal SuggestedHourlyRate);
