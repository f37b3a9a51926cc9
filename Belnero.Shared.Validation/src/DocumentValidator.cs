/*
 * Checks a ResponseDocument: type, issuer, country and state must be non-empty, the number needs
 * at least 11 characters, the issue date cannot be in the future, and the birth date must lie at
 * least 16 years back.
 */
using FluentValidation;
using Belnero.Shared.Exceptions;
using Belnero.Shared.Response.Document;

namespace Belnero.Shared.Validation;

public class DocumentValidator : AbstractValidator<ResponseDocument>
{
    public DocumentValidator()
    {
        RuleFor(d => d.Type)
            .NotEmpty()
                .WithMessage(ResourceMessageException.DOCUMENT_TYPE_EMPTY);

        RuleFor(d => d.Number)
            .NotEmpty()
                .WithMessage(ResourceMessageException.DOCUMENT_NUMBER_EMPTY)
            .MinimumLength(11)
                .WithMessage(ResourceMessageException.DOCUMENT_INVALID);

        RuleFor(d => d.Issuer)
            .NotEmpty()
                .WithMessage(ResourceMessageException.DOCUMENT_ISSUER_EMPTY);

        // DateTime.Now is read once, when this constructor runs, and that instant stays the upper
        // bound for as long as this validator instance is used.
        RuleFor(d => d.IssueDate)
            .NotEmpty()
                .WithMessage(ResourceMessageException.DOCUMENT_ISSUE_DATE_INVALID)
            .LessThanOrEqualTo(DateTime.Now)
                .WithMessage(ResourceMessageException.DOCUMENT_ISSUE_DATE_INVALID);

        RuleFor(d => d.Country)
            .NotEmpty()
                .WithMessage(ResourceMessageException.DOCUMENT_COUNTRY_EMPTY);

        RuleFor(d => d.State)
            .NotEmpty()
                .WithMessage(ResourceMessageException.DOCUMENT_STATUS_EMPTY);

        // Today is read on each check: on a day D, a birth date equal to D minus 16 years passes
        // and one a day later fails.
        RuleFor(d => d.BirthDate)
            .NotEmpty()
                .WithMessage("Data de nascimento inválida.")
            .Must(date => date <= DateTime.Today.AddYears(-16))
                .WithMessage("O usuário deve ter mais de 16 anos.");
    }
}
