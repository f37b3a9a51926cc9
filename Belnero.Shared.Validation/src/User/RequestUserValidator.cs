/*
 * Checks a user registration request. It requires a name, a valid email, a password of at least
 * eight characters, and a confirmation that matches the password.
 */
using FluentValidation;
using Belnero.Shared.Exceptions;
using Belnero.Shared.Request.User;

namespace Belnero.Shared.Validation.User;

public sealed class RequestUserValidator : AbstractValidator<RequestUser>
{
    public RequestUserValidator()
    {
        RuleFor(user => user.Name)
            .NotEmpty()
            .WithMessage(ResourceMessageException.NAME_EMPTY);

        RuleFor(user => user.Email)
            .Cascade(CascadeMode.Stop)
            .NotEmpty()
            .WithMessage(ResourceMessageException.EMAIL_NOT_VALID)
            .EmailAddress()
            .WithMessage(ResourceMessageException.EMAIL_NOT_VALID);

        // Without a cascade stop, an empty password string fails both rules and gets both
        // messages.
        RuleFor(user => user.Password)
            .NotEmpty()
            .WithMessage(ResourceMessageException.PASSWORD_EMPTY)
            .MinimumLength(8)
            .WithMessage("A senha deve conter no mínimo 8 caracteres.");

        // The comparison uses the Password value on the same request at validation time.
        RuleFor(user => user.ConfirmPassword)
            .Equal(user => user.Password)
            .WithMessage("A confirmação da senha deve ser igual à senha.");
    }
}
