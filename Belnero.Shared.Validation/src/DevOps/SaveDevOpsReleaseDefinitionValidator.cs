/*
 * Checks a release-definition save request: length limits on name, description, workflow file and
 * default reference, up to 100 variables checked one by one and for unique names, and stages that
 * must form an exact environment-by-component grid.
 */
using FluentValidation;
using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class SaveDevOpsReleaseDefinitionValidator
    : AbstractValidator<RequestSaveDevOpsReleaseDefinition>
{
    public SaveDevOpsReleaseDefinitionValidator()
    {
        RuleFor(x => x.Name)
            .NotEmpty()
            .MinimumLength(3)
            .MaximumLength(160);

        RuleFor(x => x.Description)
            .MaximumLength(1000);

        // The file name must be bare: "deploy.yml" passes, while "workflows/deploy.yml" fails on
        // the separator check.
        RuleFor(x => x.WorkflowFileName)
            .NotEmpty()
            .MaximumLength(255)
            .Must(value => !value.Contains('/') && !value.Contains('\\'))
            .WithMessage("Nome do arquivo de workflow invalido.");

        RuleFor(x => x.DefaultReference)
            .NotEmpty()
            .MaximumLength(255)
            .Must(GitNameRules.IsReference)
            .WithMessage("Branch ou referencia invalida.");

        RuleFor(x => x.Variables)
            .Must(value => value.Count <= 100);

        RuleForEach(x => x.Variables)
            .SetValidator(new SaveDevOpsPipelineVariableValidator());

        RuleFor(x => x.Variables)
            .Must(SaveDevOpsPipelineDefinitionValidator.HaveUniqueVariableNames)
            .WithMessage("Os nomes das variaveis do release devem ser unicos.");

        RuleFor(x => x.Stages)
            .NotEmpty()
            .Must(value => value.Count <= 20);

        RuleForEach(x => x.Stages)
            .SetValidator(new SaveDevOpsReleaseStageValidator());

        // Stage names are compared ignoring case, so "Deploy" and "deploy" count as duplicates.
        RuleFor(x => x.Stages)
            .Must(stages => stages
                .Select(x => x.Name)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Count() == stages.Count)
            .WithMessage("Os nomes dos estagios devem ser unicos.");

        // Keys have the form Environment:Component, compared ignoring case; with the matrix check
        // below, a valid list holds exactly four stages.
        RuleFor(x => x.Stages)
            .Must(stages => stages
                .Select(x => $"{x.Environment}:{x.Component}")
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Count() == stages.Count)
            .WithMessage("Cada subprojeto pode aparecer apenas uma vez por ambiente.");

        RuleFor(x => x.Stages)
            .Must(HaveCompleteDeploymentMatrix)
            .WithMessage("Configure Frontend e Backend para Homologacao e Producao.");
    }

    /// <summary>
    /// Builds a case-insensitive set of Environment:Component keys and requires it to equal the
    /// four required pairs exactly, so a missing pair or an extra one such as "Staging:Backend"
    /// fails.
    /// </summary>
    private static bool HaveCompleteDeploymentMatrix(
        IEnumerable<RequestSaveDevOpsReleaseStage> stages)
    {
        var actual = stages
            .Select(stage => $"{stage.Environment}:{stage.Component}")
            .ToHashSet(StringComparer.OrdinalIgnoreCase);

        HashSet<string> required =
        [
            "Homologation:Frontend",
            "Homologation:Backend",
            "Production:Frontend",
            "Production:Backend"
        ];

        return actual.SetEquals(required);
    }
}
