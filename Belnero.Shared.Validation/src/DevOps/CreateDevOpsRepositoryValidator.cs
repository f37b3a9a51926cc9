/*
 * Checks a repository creation request: name length and form, description length, and the default
 * branch through the shared Git reference rule.
 */
using FluentValidation;

using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class CreateDevOpsRepositoryValidator : AbstractValidator<RequestCreateDevOpsRepository>
{
    public CreateDevOpsRepositoryValidator()
    {
        RuleFor(x => x.Name)
            .NotEmpty()
            .MaximumLength(100)
            .Must(GitNameRules.IsRepositoryName)
            .WithMessage("Use apenas letras, numeros, ponto, hifen ou sublinhado.");

        RuleFor(x => x.Description)
            .MaximumLength(500);

        RuleFor(x => x.DefaultBranch)
            .NotEmpty()
            .Must(GitNameRules.IsReference)
            .WithMessage("Nome de branch invalido.");
    }
}
