using FluentValidation;

using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class DeleteRepositoryFileValidator : AbstractValidator<RequestDeleteRepositoryFile>
{
    public DeleteRepositoryFileValidator()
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

        // Unlike the save request, this request requires the SHA.
        RuleFor(x => x.Sha)
            .NotEmpty()
            .MaximumLength(80);
    }
}
