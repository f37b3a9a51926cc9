/*
 * Checks one workshop quote line. It restricts the item type, limits the description length and
 * bounds the numeric fields. No custom messages are set, so failures carry the library's default
 * messages.
 */
using FluentValidation;
using Belnero.Shared.Request.Workshop;

namespace Belnero.Shared.Validation.Workshop;

public sealed class WorkshopQuoteLineValidator : AbstractValidator<RequestWorkshopQuoteLine>
{
    public WorkshopQuoteLineValidator()
    {
        // The match is exact and case-sensitive, so "service" or null fails.
        RuleFor(x => x.ItemType)
            .Must(x => x == "Service" || x == "Part");

        RuleFor(x => x.Description)
            .NotEmpty()
            .MaximumLength(240);

        RuleFor(x => x.Quantity)
            .GreaterThan(0);

        RuleFor(x => x.StandardHours)
            .GreaterThanOrEqualTo(0);

        RuleFor(x => x.HourlyRate)
            .GreaterThanOrEqualTo(0);

        RuleFor(x => x.UnitCost)
            .GreaterThanOrEqualTo(0);

        RuleFor(x => x.UnitPrice)
            .GreaterThanOrEqualTo(0);

        // Both bounds are inclusive. Markup allows 0 through 1000 and discount 0 through 100.
        RuleFor(x => x.MarkupPercent)
            .InclusiveBetween(0, 1000);

        RuleFor(x => x.DiscountPercent)
            .InclusiveBetween(0, 100);
    }
}
