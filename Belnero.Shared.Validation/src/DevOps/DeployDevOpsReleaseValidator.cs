/*
 * Checks a deploy request: environment and component must each be one of two fixed names, and
 * there can be at most 100 variables.
 */
using FluentValidation;
using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class DeployDevOpsReleaseValidator
    : AbstractValidator<RequestDeployDevOpsRelease>
{
    private static readonly string[] Environments =
    [
        "Homologation",
        "Production"
    ];

    private static readonly string[] Components =
    [
        "Frontend",
        "Backend"
    ];

    public DeployDevOpsReleaseValidator()
    {
        // Array Contains uses case-sensitive default equality, so "production" or a null value
        // fails.
        RuleFor(x => x.Environment)
            .Must(value => Environments.Contains(value));

        RuleFor(x => x.Component)
            .Must(value => Components.Contains(value));

        RuleFor(x => x.Variables)
            .Must(value => value.Count <= 100);
    }
}
