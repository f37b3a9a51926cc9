/*
 * Checks a login request. The email must be present and well formed, and the password must not be
 * empty.
 */
using FluentValidation;
using Belnero.Shared.Exceptions;
using Belnero.Shared.Request.User;

namespace Belnero.Shared.Validation.User
{
    public class LoginValidator : AbstractValidator<RequestLogin>
    {
        public LoginValidator()
        {
            RuleFor(user => user.Email)
                .Cascade(CascadeMode.Stop)
                .NotEmpty()
                .WithMessage(ResourceMessageException.EMAIL_NOT_VALID)
                .EmailAddress()
                .WithMessage(ResourceMessageException.EMAIL_NOT_VALID);

            RuleFor(user => user.Password)
                .NotEmpty()
                .WithMessage(ResourceMessageException.PASSWORD_EMPTY);
        }
    }
}
