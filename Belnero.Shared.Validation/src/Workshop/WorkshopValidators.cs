/*
 * Declares FluentValidation rule sets for the workshop request objects, one validator per request
 * type, each building its rules once in its constructor. Most rules are independent per-field
 * bounds and length limits. The cost-settings validator adds one rule that spans two fields, and
 * the quote validator hands each of its lines to a separate line validator.
 */
using FluentValidation;
using Belnero.Shared.Request.Workshop;

namespace Belnero.Shared.Validation.Workshop;

public sealed class WorkshopCostSettingsValidator : AbstractValidator<RequestWorkshopCostSettings>
{
    public WorkshopCostSettingsValidator()
    {
        // The technician count must be above zero and no more than 500.
        RuleFor(x => x.TechnicianCount).GreaterThan(0).LessThanOrEqualTo(500);
        RuleFor(x => x.WorkingDaysPerMonth).InclusiveBetween(1m, 31m);
        RuleFor(x => x.HoursPerDay).InclusiveBetween(1m, 24m);
        RuleFor(x => x.ProductivityPercent).InclusiveBetween(1m, 100m);
        RuleFor(x => x.FixedCosts).GreaterThanOrEqualTo(0m);
        RuleFor(x => x.PayrollCosts).GreaterThanOrEqualTo(0m);
        RuleFor(x => x.VariableCosts).GreaterThanOrEqualTo(0m);
        RuleFor(x => x.OtherCosts).GreaterThanOrEqualTo(0m);
        RuleFor(x => x.TaxPercent).InclusiveBetween(0m, 99m);
        RuleFor(x => x.DesiredMarginPercent).InclusiveBetween(0m, 99m);
        // Tax and margin each pass their own 0–99 range, so the limit on their sum needs a rule
        // over the whole object. For example, tax 40 plus margin 60 gives 100 and is rejected,
        // while 40 plus 59 passes.
        RuleFor(x => x)
            .Must(x => x.TaxPercent + x.DesiredMarginPercent < 100m)
            .WithMessage("A soma de impostos e margem deve ser menor que 100%.");
    }
}

public sealed class WorkshopPriceTableValidator : AbstractValidator<RequestWorkshopPriceTable>
{
    public WorkshopPriceTableValidator()
    {
        RuleFor(x => x.Name).NotEmpty().MaximumLength(120);
        RuleFor(x => x.Segment).NotEmpty().MaximumLength(60);
        RuleFor(x => x.HourlyRate).GreaterThan(0m);
        RuleFor(x => x.PartsMarkupPercent).InclusiveBetween(0m, 1000m);
        RuleFor(x => x.DefaultDiscountPercent).InclusiveBetween(0m, 100m);
    }
}

public sealed class WorkshopCustomerValidator : AbstractValidator<RequestWorkshopCustomer>
{
    public WorkshopCustomerValidator()
    {
        RuleFor(x => x.Name).NotEmpty().MaximumLength(180);
        // A null, empty or whitespace email skips the format check, so the email is optional; the
        // name is the only required customer field.
        RuleFor(x => x.Email).EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible)
            .When(x => !string.IsNullOrWhiteSpace(x.Email));
        RuleFor(x => x.Document).MaximumLength(30);
        RuleFor(x => x.Phone).MaximumLength(30);
    }
}

public sealed class WorkshopVehicleValidator : AbstractValidator<RequestWorkshopVehicle>
{
    public WorkshopVehicleValidator()
    {
        RuleFor(x => x.CustomerId).GreaterThan(0);
        RuleFor(x => x.Plate).NotEmpty().MaximumLength(12);
        RuleFor(x => x.Brand).NotEmpty().MaximumLength(80);
        RuleFor(x => x.Model).NotEmpty().MaximumLength(120);
        // Year and mileage are nullable; when either is absent, its rule is skipped rather than
        // failing.
        RuleFor(x => x.Year).InclusiveBetween(1900, 2200).When(x => x.Year.HasValue);
        RuleFor(x => x.Mileage).GreaterThanOrEqualTo(0).When(x => x.Mileage.HasValue);
    }
}

public sealed class WorkshopMechanicValidator : AbstractValidator<RequestWorkshopMechanic>
{
    public WorkshopMechanicValidator()
    {
        RuleFor(x => x.Name).NotEmpty().MaximumLength(180);
        RuleFor(x => x.CommissionPercent).InclusiveBetween(0m, 100m);
        RuleFor(x => x.ProductivityTargetPercent).InclusiveBetween(0m, 200m);
    }
}

public sealed class WorkshopServiceValidator : AbstractValidator<RequestWorkshopService>
{
    public WorkshopServiceValidator()
    {
        RuleFor(x => x.Code).NotEmpty().MaximumLength(40);
        RuleFor(x => x.Name).NotEmpty().MaximumLength(220);
        RuleFor(x => x.Category).NotEmpty().MaximumLength(80);
        RuleFor(x => x.Segment).NotEmpty().MaximumLength(60);
        // A service with zero standard hours is rejected; the value must be above zero and at most
        // 1000.
        RuleFor(x => x.StandardHours).GreaterThan(0m).LessThanOrEqualTo(1000m);
    }
}

public sealed class WorkshopQuoteValidator : AbstractValidator<RequestWorkshopQuote>
{
    public WorkshopQuoteValidator()
    {
        RuleFor(x => x.CustomerId).GreaterThan(0);
        // NotEmpty rejects both a null and a default value here.
        RuleFor(x => x.ValidUntil).NotEmpty();
        RuleFor(x => x.DiscountAmount).GreaterThanOrEqualTo(0m);
        // The quote needs at least one line. Each line is then validated on its own, and its
        // errors are reported against that entry of the list.
        RuleFor(x => x.Lines).NotEmpty();
        RuleForEach(x => x.Lines).SetValidator(new WorkshopQuoteLineValidator());
    }
}
