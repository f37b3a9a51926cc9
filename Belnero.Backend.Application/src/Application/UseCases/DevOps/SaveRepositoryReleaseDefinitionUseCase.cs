/*
 * Creates or updates a release definition and its stages for a repository, and needs RunPipelines
 * permission. ValidateRepositoryRules loads the edited definition into _definition and checks that
 * the name is unique. It checks that the linked pipeline exists, that no other enabled definition
 * targets the same pipeline or workflow, and that each stage's agent is usable. ExecuteCore then
 * inserts or updates based on _definition and trims text fields. It rebuilds the variables and
 * stages JSON through the protector, commits, and maps with the release definition listing's Map.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.DevOps;
using Belnero.Backend.GeneratedMappings;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class SaveRepositoryReleaseDefinitionUseCase(
    ILoggedUser loggedUser,
    IDevOpsRepositoryStore repositories,
    IGitProvider provider,
    IDevOpsPipelineDefinitionStore definitions,
    IDevOpsDeploymentAgentStore agents,
    IDevOpsVariableProtector protector,
    IUnityOfWork unitOfWork)
    : RepositoryUseCaseBase<SaveReleaseDefinitionCommand, ResponseDevOpsReleaseDefinition>(loggedUser, repositories, provider), ISaveRepositoryReleaseDefinitionUseCase
{
    private readonly IDevOpsPipelineDefinitionStore _definitions = definitions;
    private readonly IDevOpsDeploymentAgentStore _agents = agents;
    private readonly IDevOpsVariableProtector _protector = protector;
    private readonly IUnityOfWork _unitOfWork = unitOfWork;
    /// <summary>
    /// Null means create; it is set by validation when DefinitionId resolves, and ExecuteCore
    /// depends on that.
    /// </summary>
    private DevOpsReleaseDefinition? _definition;
    protected override long RepositoryId(SaveReleaseDefinitionCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(SaveReleaseDefinitionCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(SaveReleaseDefinitionCommand request) => DevOpsRepositoryPermission.RunPipelines;
    protected override async Task ValidateRepositoryRules(SaveReleaseDefinitionCommand command)
    {
        // An unknown DefinitionId within this company and repository returns 404 instead of
        // creating a new definition.
        if (command.DefinitionId is { } id) _definition = await _definitions.GetReleaseDefinitionAsync(id, CompanyId, Repository!.Id, command.CancellationToken) ?? throw HttpError.NotFound("Definicao de release nao encontrada.");
        // Names are compared after trimming, and a match on the definition being edited is not
        // treated as a duplicate.
        var duplicate = await _definitions.GetReleaseDefinitionByNameAsync(CompanyId, Repository!.Id, command.Request.Name.Trim(), command.CancellationToken);
        if (duplicate is not null && duplicate.Id != _definition?.Id) throw HttpError.Conflict("Ja existe uma definicao de release com esse nome.");
        // The linked pipeline id is checked only when present, and only within the same company
        // and repository.
        if (command.Request.PipelineDefinitionId is { } pipelineId && await _definitions.GetPipelineAsync(pipelineId, CompanyId, Repository!.Id, command.CancellationToken) is null) throw HttpError.NotFound("A pipeline vinculada nao foi encontrada.");
        // The exclusivity check applies only when the request is enabled, ignores the definition
        // being edited and counts only enabled definitions. With PipelineDefinitionId 3, another
        // enabled definition linked to 3 conflicts. With no pipeline id, another enabled
        // definition with no pipeline and a workflow name equal ignoring case, such as
        // "Deploy.yml" against "deploy.yml " after trimming, conflicts.
        var existing = await _definitions.ListReleaseDefinitionsAsync(CompanyId, Repository!.Id, command.CancellationToken);
        if (command.Request.Enabled && existing.Any(definition => definition.Id != _definition?.Id && definition.Enabled && (command.Request.PipelineDefinitionId is not null
            ? definition.PipelineDefinitionId == command.Request.PipelineDefinitionId
            : definition.PipelineDefinitionId is null && definition.WorkflowFileName.Equals(command.Request.WorkflowFileName.Trim(), StringComparison.OrdinalIgnoreCase)))) throw HttpError.Conflict("Esta pipeline ja esta vinculada a outra definicao de release habilitada.");
        // Only stages that name a deployment agent are checked, and each agent must exist in this
        // company and repository.
        foreach (var stage in command.Request.Stages.Where(stage => stage.DeploymentAgentId is not null))
        {
            var agent = await _agents.GetAsync(stage.DeploymentAgentId!.Value, CompanyId, Repository!.Id, command.CancellationToken) ?? throw HttpError.NotFound($"Agente do estagio {stage.Name} nao encontrado.");
            // A disabled agent is rejected with 409 before the environment comparison.
            if (!agent.Enabled) throw HttpError.Conflict($"O agente do estagio {stage.Name} esta desabilitado.");
            // Agent and stage environments are compared ignoring case, so "Prod" and "prod" match.
            if (!agent.Environment.Equals(stage.Environment, StringComparison.OrdinalIgnoreCase)) throw HttpError.Conflict($"O agente do estagio {stage.Name} pertence a outro ambiente.");
        }
    }
    protected override async Task<ResponseDevOpsReleaseDefinition> ExecuteCore(SaveReleaseDefinitionCommand command)
    {
        if (_definition is null)
        {
            // A new entity is added to the store before the shared normalisation below, and the
            // commit persists its final values.
            _definition = command.Request.MapToDevOpsReleaseDefinition();
            _definition.CompanyId = CompanyId;
            _definition.RepositoryId = Repository!.Id;
            await _definitions.AddReleaseDefinitionAsync(_definition, command.CancellationToken);
        }
        else
        {
            // The raw copies here are overwritten by the trimmed values below; this branch matters
            // for PipelineDefinitionId, Enabled and the Revision increment.
            _definition.Name = command.Request.Name;
            _definition.Description = command.Request.Description;
            _definition.PipelineDefinitionId = command.Request.PipelineDefinitionId;
            _definition.WorkflowFileName = command.Request.WorkflowFileName;
            _definition.DefaultReference = command.Request.DefaultReference;
            _definition.Enabled = command.Request.Enabled;
            _definition.Revision++;
        }
        // Trimming after both branches keeps create and update consistent; a null Description
        // stays null.
        _definition.Name = command.Request.Name.Trim();
        _definition.Description = command.Request.Description?.Trim();
        _definition.WorkflowFileName = command.Request.WorkflowFileName.Trim();
        _definition.DefaultReference = command.Request.DefaultReference.Trim();
        // Variables and stages each receive the current stored JSON with the protector, and their
        // results replace both JSON columns.
        _definition.VariablesJson = DevOpsDefinitionSerialization.SaveVariables(command.Request.Variables, _definition.VariablesJson, _protector);
        _definition.StagesJson = DevOpsDefinitionSerialization.SaveStages(command.Request.Stages, _definition.StagesJson, _protector);
        // Every save stamps UpdatedAt in UTC and forces Active to true before the single commit.
        _definition.UpdatedAt = DateTimeOffset.UtcNow; _definition.Active = true;
        await _unitOfWork.CommitAsync();
        return ListRepositoryReleaseDefinitionsUseCase.Map(_definition);
    }
}
