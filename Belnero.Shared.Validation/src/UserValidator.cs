/*
 * Checks a ResponseUser: name and email must be present and the email well formed, and when a
 * document is attached it is validated in full by DocumentValidator.
 */
using FluentValidation;
using Belnero.Shared.Exceptions;
using Belnero.Shared.Response.User;

namespace Belnero.Shared.Validation;

public class UserValidator : AbstractValidator<ResponseUser>
{
    public UserValidator()
    {
        RuleFor(u => u.Name)
            .NotEmpty()
                .WithMessage(ResourceMessageException.NAME_EMPTY);

        RuleFor(u => u.Email)
            .NotEmpty()
                .WithMessage(ResourceMessageException.USER_EMAIL_EMPTY)
            .EmailAddress()
                .WithMessage(ResourceMessageException.EMAIL_NOT_VALID);

        // A null Document skips the nested rules entirely, so a user without one can still pass.
        When(
            u => u.Document is not null,
            () =>
            {
                RuleFor(u => u.Document)
                    .SetValidator(new DocumentValidator());
            }
        );
    }
}
