using FluentValidation;

using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class CreatePullRequestValidator : AbstractValidator<RequestCreatePullRequest>
{
    public CreatePullRequestValidator()
    {
        RuleFor(x => x.Title)
            .NotEmpty()
            .MaximumLength(240);

        RuleFor(x => x.Description)
            .MaximumLength(20_000);

        RuleFor(x => x.SourceBranch)
            .Must(GitNameRules.IsReference)
            .WithMessage("Branch de origem invalida.");

        RuleFor(x => x.TargetBranch)
            .Must(GitNameRules.IsReference)
            .WithMessage("Branch de destino invalida.");

        // The comparison ignores case, so merging "Dev" into "dev" fails; this whole-object rule
        // still runs when a branch rule above has already failed.
        RuleFor(x => x)
            .Must(x => !string.Equals(x.SourceBranch, x.TargetBranch, StringComparison.OrdinalIgnoreCase))
            .WithMessage("As branches de origem e destino devem ser diferentes.");
    }
}
