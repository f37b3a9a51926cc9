using FluentValidation;

using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class MergePullRequestValidator : AbstractValidator<RequestMergePullRequest>
{
    /// <summary>
    /// These are the only accepted merge methods, matched without regard to case, so "Squash"
    /// passes.
    /// </summary>
    private static readonly string[] AllowedMethods = ["merge", "rebase", "rebase-merge", "squash"];

    public MergePullRequestValidator()
    {
        RuleFor(x => x.MergeMethod)
            .Must(value => AllowedMethods.Contains(value, StringComparer.OrdinalIgnoreCase))
            .WithMessage("Metodo de merge invalido.");

        // Commit title and message are optional; only their lengths are limited.
        RuleFor(x => x.CommitTitle)
            .MaximumLength(240);

        RuleFor(x => x.CommitMessage)
            .MaximumLength(20_000);
    }
}
