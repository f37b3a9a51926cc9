using FluentValidation;

using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class SaveRepositoryFileValidator : AbstractValidator<RequestSaveRepositoryFile>
{
    public SaveRepositoryFileValidator()
    {
        RuleFor(x => x.Path)
            .Must(GitNameRules.IsSafePath)
            .WithMessage("Caminho de arquivo invalido.");

        RuleFor(x => x.Branch)
            .Must(GitNameRules.IsReference)
            .WithMessage("Branch invalida.");

        RuleFor(x => x.CommitMessage)
            .NotEmpty()
            .MaximumLength(500);

        RuleFor(x => x.Content)
            .MaximumLength(2_000_000);

        // There is no NotEmpty here, so a null or empty SHA passes and only its length is limited.
        RuleFor(x => x.Sha)
            .MaximumLength(80);
    }
}
