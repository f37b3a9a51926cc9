/*
 * Validates a pipeline definition save request with FluentValidation: name, workflow file name,
 * description and default reference are checked. The variable list is capped at 100, each item
 * goes through the variable validator, and repeated scope-and-name pairs are rejected. The release
 * stage validator reuses this uniqueness check.
 */
using FluentValidation;
using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class SaveDevOpsPipelineDefinitionValidator : AbstractValidator<RequestSaveDevOpsPipelineDefinition>
{
    public SaveDevOpsPipelineDefinitionValidator()
    {
        RuleFor(x => x.Name).NotEmpty().MinimumLength(3).MaximumLength(160);
        // Rejects any slash or backslash and the bare names . and .., so the value stays a single
        // file name.
        RuleFor(x => x.WorkflowFileName)
            .NotEmpty()
            .MaximumLength(255)
            .Must(value => !value.Contains('/') && !value.Contains('\\') && value != "." && value != "..")
            .WithMessage("Nome do arquivo de workflow invalido.");
        RuleFor(x => x.Description).MaximumLength(1000);
        RuleFor(x => x.DefaultReference).Must(GitNameRules.IsReference).WithMessage("Branch ou referencia invalida.");
        RuleFor(x => x.Variables).Must(x => x.Count <= 100);
        RuleForEach(x => x.Variables).SetValidator(new SaveDevOpsPipelineVariableValidator());
        RuleFor(x => x.Variables).Must(HaveUniqueVariableNames)
            .WithMessage("Os nomes das variaveis devem ser unicos no mesmo escopo.");
    }

    /// <summary>
    /// Mantem nomes de variaveis unicos dentro de cada escopo.
    /// </summary>
    internal static bool HaveUniqueVariableNames(IEnumerable<RequestSaveDevOpsPipelineVariable> variables)
    {
        // The key joins scope and name and ignores case, so API_KEY and api_key in one scope
        // collide, while one name in two scopes passes.
        return variables
            .GroupBy(x => $"{x.Scope}:{x.Name}", StringComparer.OrdinalIgnoreCase)
            .All(group => group.Count() == 1);
    }
}
