/*
 * A reusable FluentValidation property check for string passwords: it rejects null, empty or
 * whitespace-only input, then rejects any value shorter than eight characters once trimmed, adding
 * Reason and MinLength arguments that the error message can use.
 */
using FluentValidation;
using FluentValidation.Validators;

namespace Belnero.Backend.Application.SharedValidators;

public class PasswordValidator<T>
    : PropertyValidator<T, string>
{
    public override bool IsValid(
        ValidationContext<T> context,
        string password
    )
    {
        if (string.IsNullOrWhiteSpace(password))
        {
            context.MessageFormatter.AppendArgument(
                "Reason",
                "A senha está vazia ou contém apenas espaços."
            );
            return false;
        }

        const int minLength = 8; // tamanho mínimo

        // Length is measured after trimming, so "  abc1234  " counts as 7 characters and fails.
        if (password.Trim().Length < minLength)
        {
            context.MessageFormatter.AppendArgument("MinLength", minLength);
            context.MessageFormatter.AppendArgument("Reason", ""); // Limpa a mensagem adicional
            return false;
        }

        return true;
    }

    public override string Name => "PasswordValidator";
}
