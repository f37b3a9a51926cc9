using FluentValidation;

using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class CreateGitTagValidator : AbstractValidator<RequestCreateGitTag>
{
    public CreateGitTagValidator()
    {
        RuleFor(x => x.Name)
            .Must(GitNameRules.IsReference)
            .WithMessage("Nome de tag invalido.");

        RuleFor(x => x.Target)
            .Must(GitNameRules.IsReference)
            .WithMessage("Referencia de destino invalida.");

        // A null message passes, because MaximumLength skips null values.
        RuleFor(x => x.Message)
            .MaximumLength(2_000);
    }
}
