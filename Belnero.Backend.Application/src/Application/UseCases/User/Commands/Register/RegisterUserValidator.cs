/*
 * Validates a registration request. The name is required, the email must be present and
 * well-formed, and the password goes through the shared PasswordValidator with a message template.
 * ConfirmPassword must equal Password.
 */
using FluentValidation;
using Belnero.Backend.Application.SharedValidators;
using Belnero.Shared.Exceptions;
using Belnero.Shared.Request.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.Register;

public class RegisterUserValidator : AbstractValidator<RequestUser>
{
    public RegisterUserValidator()
    {
        RuleFor(user => user.Name).NotEmpty().WithMessage(ResourceMessageException.NAME_EMPTY);
        // Empty and malformed emails get the same message, so the client sees one email error text
        // either way.
        RuleFor(user => user.Email).NotEmpty().WithMessage(ResourceMessageException.EMAIL_NOT_VALID).EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible).WithMessage(ResourceMessageException.EMAIL_NOT_VALID);
        RuleFor(user => user.Password).SetValidator(new PasswordValidator<RequestUser>()).WithMessage("{Reason} A senha deve conter no m\u00EDnimo {MinLength} caracteres.");
        // Compares ConfirmPassword with Password on the same request object, as the client sent
        // them.
        RuleFor(user => user.ConfirmPassword).Equal(user => user.Password).WithMessage("A confirma\u00E7\u00E3o da senha deve ser igual \u00E0 senha.");
    }
}
