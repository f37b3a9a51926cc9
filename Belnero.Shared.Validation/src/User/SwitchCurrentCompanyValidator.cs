/*
 * Rejects a company switch unless the chosen company id is positive, so zero or negatives fail.
 */
using FluentValidation;
using Belnero.Shared.Request.User;

namespace Belnero.Shared.Validation.User;

public sealed class SwitchCurrentCompanyValidator : AbstractValidator<RequestSwitchCurrentCompany>
{
    public SwitchCurrentCompanyValidator() =>
        RuleFor(request => request.CompanyId)
            .GreaterThan(0)
            .WithMessage("Selecione uma empresa valida.");
}
