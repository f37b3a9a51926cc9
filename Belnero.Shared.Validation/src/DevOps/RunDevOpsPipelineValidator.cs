/*
 * Checks a workflow run request: a single-segment file name up to 255 characters, a reference
 * accepted by GitNameRules.IsReference, and at most 40 inputs.
 */
using FluentValidation;
using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class RunDevOpsPipelineValidator : AbstractValidator<RequestRunDevOpsPipeline>
{
    public RunDevOpsPipelineValidator()
    {
        RuleFor(x => x.WorkflowFileName)
            .NotEmpty()
            .MaximumLength(255)
            .Must(value => !value.Contains('/') && !value.Contains('\\') && value != "." && value != "..")
            .WithMessage("Nome do arquivo de workflow invalido.");
        RuleFor(x => x.Reference)
            .Must(GitNameRules.IsReference)
            .WithMessage("Branch ou referencia invalida.");
        RuleFor(x => x.Inputs)
            .Must(inputs => inputs.Count <= 40)
            .WithMessage("O workflow aceita no maximo 40 parametros.");
        // Each key must have 1 to 100 characters, but values only have an upper bound of 2000, so
        // an empty value passes.
        RuleForEach(x => x.Inputs)
            .Must(item => item.Key.Length is > 0 and <= 100 && item.Value.Length <= 2000)
            .WithMessage("Parametro de workflow invalido.");
    }
}
