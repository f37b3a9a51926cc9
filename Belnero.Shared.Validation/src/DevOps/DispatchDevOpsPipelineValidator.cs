/*
 * Checks a workflow dispatch request: a single-segment workflow file name up to 255 characters, a
 * reference accepted by GitNameRules.IsReference, and at most 40 inputs with bounded keys and
 * values.
 */
using FluentValidation;
using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class DispatchDevOpsPipelineValidator : AbstractValidator<RequestDispatchDevOpsPipeline>
{
    public DispatchDevOpsPipelineValidator()
    {
        // Separators and dot segments fail, so 'deploy.yml' passes but 'ci/deploy.yml' or '..'
        // does not.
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
        RuleForEach(x => x.Inputs)
            .Must(item => item.Key.Length is > 0 and <= 100 && item.Value.Length <= 2000)
            .WithMessage("Parametro de workflow invalido.");
    }
}
