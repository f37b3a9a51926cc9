/*
 * Validates a release stage request: name, environment and component from fixed lists, workflow
 * file name, order from 1 to 20 and an optional agent id. Up to 250 variables are each validated
 * and must have unique scope-and-name pairs. Up to 100 tasks are each checked by the task
 * validator.
 */
using FluentValidation;
using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class SaveDevOpsReleaseStageValidator : AbstractValidator<RequestSaveDevOpsReleaseStage>
{
    /// <summary>
    /// Matching is exact and case-sensitive, so production fails.
    /// </summary>
    private static readonly string[] Environments = ["Homologation", "Production"];
    private static readonly string[] Components = ["Frontend", "Backend"];

    public SaveDevOpsReleaseStageValidator()
    {
        RuleFor(x => x.Name).NotEmpty().MaximumLength(120);
        RuleFor(x => x.Environment).Must(value => Environments.Contains(value));
        RuleFor(x => x.Component).Must(value => Components.Contains(value));
        // Only path separators are rejected here, so . and .. pass, unlike in the pipeline
        // definition check.
        RuleFor(x => x.WorkflowFileName).NotEmpty().MaximumLength(255)
            .Must(value => !value.Contains('/') && !value.Contains('\\'))
            .WithMessage("Nome do workflow do subprojeto invalido.");
        RuleFor(x => x.Order).InclusiveBetween(1, 20);
        // Null means no agent and skips this rule; a set value must be at least 1.
        RuleFor(x => x.DeploymentAgentId).GreaterThan(0).When(x => x.DeploymentAgentId.HasValue);
        RuleFor(x => x.Variables).Must(value => value.Count <= 250);
        RuleForEach(x => x.Variables).SetValidator(new SaveDevOpsPipelineVariableValidator());
        RuleFor(x => x.Variables).Must(SaveDevOpsPipelineDefinitionValidator.HaveUniqueVariableNames)
            .WithMessage("Os nomes das variaveis do estagio devem ser unicos.");
        RuleFor(x => x.Tasks).Must(value => value.Count <= 100);
        RuleForEach(x => x.Tasks).SetValidator(new SaveDevOpsReleaseTaskValidator());
    }
}
