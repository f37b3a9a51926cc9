using FluentValidation;

using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class CreateGitBranchValidator : AbstractValidator<RequestCreateGitBranch>
{
    public CreateGitBranchValidator()
    {
        RuleFor(x => x.Name)
            .Must(GitNameRules.IsReference)
            .WithMessage("Nome de branch invalido.");

        RuleFor(x => x.SourceBranch)
            .Must(GitNameRules.IsReference)
            .WithMessage("Branch de origem invalida.");

        // The comparison ignores case, so creating "Main" from "main" is rejected; two null names
        // also count as equal and fail.
        RuleFor(x => x)
            .Must(x => !string.Equals(x.Name, x.SourceBranch, StringComparison.OrdinalIgnoreCase))
            .WithMessage("A nova branch deve ter um nome diferente da branch de origem.");
    }
}
