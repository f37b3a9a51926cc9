/*
 * Checks a release-creation request: positive definition id, optional well-formed branch
 * reference, hex commit SHA, bounded description and at most 100 variables.
 */
using FluentValidation;
using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class CreateDevOpsReleaseValidator
    : AbstractValidator<RequestCreateDevOpsRelease>
{
    public CreateDevOpsReleaseValidator()
    {
        RuleFor(x => x.ReleaseDefinitionId)
            .GreaterThan(0);

        // A null, empty or whitespace reference passes, so only a supplied reference goes through
        // GitNameRules.IsReference.
        RuleFor(x => x.Reference)
            .Must(value => string.IsNullOrWhiteSpace(value)
                || GitNameRules.IsReference(value))
            .WithMessage("Branch ou referencia invalida.");

        // Accepts 40 to 64 hex digits in either case; WithMessage covers only Matches, so NotEmpty
        // keeps its default message.
        RuleFor(x => x.SourceCommitSha)
            .NotEmpty()
            .Matches("^[0-9a-fA-F]{40,64}$")
            .WithMessage("SHA do commit da compilacao invalido.");

        RuleFor(x => x.Description)
            .MaximumLength(1000);

        RuleFor(x => x.Variables)
            .Must(value => value.Count <= 100);
    }
}
