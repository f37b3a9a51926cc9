/*
 * Checks the new password of a change-password request with the shared PasswordValidator, using a
 * message template that contains {Reason} and {MinLength} placeholders.
 */
using FluentValidation;
using Belnero.Backend.Application.SharedValidators;
using Belnero.Shared.Request.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.ChangePassword;

public class ChangePasswordValidator : AbstractValidator<RequestChangePassword>
{
    public ChangePasswordValidator()
    {
        RuleFor(user => user.NewPassword).SetValidator(new PasswordValidator<RequestChangePassword>()).WithMessage("{Reason} A senha deve conter no m\u00EDnimo {MinLength} caracteres.");
    }
}
