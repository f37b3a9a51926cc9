/*
 * Validates RequestUpdateUser: Name must not be empty, and Email must be non-empty and a
 * well-formed email address.
 */
using Belnero.Shared.Exceptions;
using Belnero.Shared.Request.User;
using FluentValidation;

namespace Belnero.Backend.Application.UseCases.User.Commands.Update;

public class UpdateUserValidator : AbstractValidator<RequestUpdateUser>
{
    public UpdateUserValidator()
    {
        RuleFor(user => user.Name)
            .NotEmpty().WithMessage(ResourceMessageException.NAME_EMPTY);

        RuleFor(user => user.Email)
            .NotEmpty()
            .EmailAddress().WithMessage(ResourceMessageException.EMAIL_NOT_VALID);
    }
}
