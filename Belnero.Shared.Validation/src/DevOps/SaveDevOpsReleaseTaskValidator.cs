/*
 * Validates one release task: name, a type from a fixed list, order from 1 to 100, and at most 30
 * inputs.
 */
using FluentValidation;
using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class SaveDevOpsReleaseTaskValidator : AbstractValidator<RequestSaveDevOpsReleaseTask>
{
    private static readonly string[] TaskTypes = ["Shell", "PowerShell", "CopyFiles", "DockerCompose", "HealthCheck"];

    public SaveDevOpsReleaseTaskValidator()
    {
        RuleFor(x => x.Name).NotEmpty().MaximumLength(160);
        RuleFor(x => x.Type).Must(value => TaskTypes.Contains(value!));
        RuleFor(x => x.Order).InclusiveBetween(1, 100);
        RuleFor(x => x.Inputs).Must(value => value.Count <= 30);
        // Each input needs a key of 1 to 100 characters and a value of at most 8000 characters.
        RuleForEach(x => x.Inputs)
            .Must(item => item.Key.Length > 0 && item.Key.Length <= 100 && item.Value.Length <= 8000)
            .WithMessage("Entrada de tarefa invalida.");
    }
}
