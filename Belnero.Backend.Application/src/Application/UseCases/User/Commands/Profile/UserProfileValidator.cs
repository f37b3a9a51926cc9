/*
 * Validates a RequestLogin: the email must be in the ASP.NET Core compatible format and the
 * password must not be empty, each with its own message from ResourceMessageException.
 */
using FluentValidation;
using Belnero.Backend.Application.SharedValidators;
using Belnero.Shared.Exceptions;
using Belnero.Shared.Request.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.Profile;

public class UserProfileValidator : AbstractValidator<RequestLogin>
{
    public UserProfileValidator()
    {
        RuleFor(user => user.Email).EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible).WithMessage(ResourceMessageException.EMAIL_NOT_VALID);
        RuleFor(user => user.Password).NotEmpty().WithMessage(ResourceMessageException.PASSWORD_EMPTY);
    }
}
