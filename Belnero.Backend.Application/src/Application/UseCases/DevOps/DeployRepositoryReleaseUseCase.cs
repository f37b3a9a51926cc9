/*
 * Queues the deployment of one stage of an existing release by dispatching that stage's workflow
 * with resolved variables, then marks the stage queued on the release. ValidateRepositoryRules
 * loads the release and its definition, requires a pinned commit, picks the enabled stage matching
 * the requested environment and component, and enforces approval. It keeps its results in three
 * fields that ExecuteCore reads afterwards. ExecuteCore refuses a stage already queued or running,
 * builds the input map, calls the dispatch use case and commits the status change.
 */
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.DevOps;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class DeployRepositoryReleaseUseCase(
    ILoggedUser loggedUser,
    IDevOpsRepositoryStore repositories,
    IGitProvider provider,
    IDevOpsPipelineDefinitionStore definitions,
    IDevOpsVariableProtector protector,
    IDispatchRepositoryPipelineUseCase dispatcher,
    IUnityOfWork unitOfWork)
    : RepositoryUseCaseBase<DeployReleaseCommand, ResponseDevOpsRelease>(loggedUser, repositories, provider), IDeployRepositoryReleaseUseCase
{
    private DevOpsRelease? _release;
    private DevOpsReleaseDefinition? _definition;
    private ResponseDevOpsReleaseStage? _targetStage;

    protected override long RepositoryId(DeployReleaseCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(DeployReleaseCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(DeployReleaseCommand request) => DevOpsRepositoryPermission.Deploy;

    protected override async Task ValidateRepositoryRules(DeployReleaseCommand command)
    {
        _release = await definitions.GetReleaseAsync(command.ReleaseId, CompanyId, Repository.Id, command.CancellationToken)
                   ?? throw HttpError.NotFound("Release nao encontrada.");
        _definition = await definitions.GetReleaseDefinitionAsync(
                          _release.ReleaseDefinitionId,
                          CompanyId,
                          Repository.Id,
                          command.CancellationToken)
                      ?? throw HttpError.NotFound("Definicao de release nao encontrada.");
        if (!_definition.Enabled)
            throw HttpError.Conflict("A definicao de release esta desabilitada.");
        if (string.IsNullOrWhiteSpace(_release.SourceCommitSha))
            throw HttpError.Conflict(
                "Esta release historica nao possui um commit fixado. Execute a pipeline novamente para gerar uma release imutavel.");

        // An empty or "[]" stage copy on the release means the live definition's stages are used;
        // otherwise the release's own copy wins. ExecuteCore repeats the same choice.
        var stagesJson = string.IsNullOrWhiteSpace(_release.DefinitionStagesJson) || _release.DefinitionStagesJson == "[]"
            ? _definition.StagesJson
            : _release.DefinitionStagesJson;
        // The match ignores case and takes the first enabled stage; e.g. environment "PROD" and
        // component "api" match a stage with "prod" and "Api". Disabled stages are skipped even
        // when they match.
        _targetStage = DevOpsDefinitionSerialization.ToStageResponses(stagesJson)
            .FirstOrDefault(stage => stage.Enabled &&
                                     stage.Environment.Equals(command.Request.Environment, StringComparison.OrdinalIgnoreCase) &&
                                     stage.Component.Equals(command.Request.Component, StringComparison.OrdinalIgnoreCase))
            ?? throw HttpError.Conflict("O subprojeto nao esta configurado neste ambiente.");

        // Stages without approval skip both checks below; otherwise the caller must set Approved
        // and also be an access administrator or hold Approve permission on the repository.
        if (!_targetStage.RequiresApproval)
            return;
        if (!command.Request.Approved)
            throw HttpError.Conflict("Confirme a aprovacao antes de implantar em Producao.");
        if (!IsAccessAdministrator && !DevOpsUseCaseSupport.Allows(
                RepositoryAccess,
                DevOpsRepositoryPermission.Approve))
            throw HttpError.Forbidden("O usuario nao possui perfil para aprovar implantacoes neste repositorio.");
    }

    protected override async Task<ResponseDevOpsRelease> ExecuteCore(DeployReleaseCommand command)
    {
        var stagesJson = string.IsNullOrWhiteSpace(_release!.DefinitionStagesJson) || _release.DefinitionStagesJson == "[]"
            ? _definition!.StagesJson
            : _release.DefinitionStagesJson;
        // The status is read from the release's StagesJson status snapshot, not from the
        // definition stages; a stage absent from it yields null and may deploy.
        var currentStatus = DevOpsDefinitionSerialization.ToStageStatuses(_release.StagesJson)
            .FirstOrDefault(stage =>
                stage.Environment.Equals(_targetStage!.Environment, StringComparison.OrdinalIgnoreCase) &&
                stage.Component.Equals(_targetStage.Component, StringComparison.OrdinalIgnoreCase))?.Status;
        if (currentStatus is "queued" or "running")
            throw HttpError.Conflict("Este deploy ja esta em execucao.");

        // Variables are layered: release values first, then stage values overwrite equal keys,
        // then allowed caller overrides, then the fixed keys below, which always win.
        var variables = DevOpsDefinitionSerialization.ResolveVariables(_release.VariablesJson, protector, false);
        foreach (var (key, value) in DevOpsDefinitionSerialization.ResolveStageVariables(
                     _targetStage!,
                     stagesJson,
                     protector,
                     false))
            variables[key] = value;
        // Only names marked AllowOverride and not secret, at release or stage level, may be
        // overridden; names compare ignoring case and other request keys are dropped without
        // error.
        var allowedOverrides = DevOpsDefinitionSerialization.ToVariableResponses(_release.VariablesJson)
            .Concat(_targetStage.Variables)
            .Where(variable => variable.AllowOverride && !variable.IsSecret)
            .Select(variable => variable.Name)
            .ToHashSet(StringComparer.OrdinalIgnoreCase);
        foreach (var variable in command.Request.Variables)
            if (allowedOverrides.Contains(variable.Key))
                variables[variable.Key] = variable.Value;

        // E.g. release 12, component "Api" and environment "Prod" give release-12-api-prod-
        // followed by 32 hex digits; MarkStageQueued stores this same id on the stage.
        var correlationId =
            $"release-{_release.Id}-{_targetStage.Component.ToLowerInvariant()}-{_targetStage.Environment.ToLowerInvariant()}-{Guid.NewGuid():N}";
        variables["release_name"] = _release.Name;
        variables["deployment_correlation_id"] = correlationId;
        variables["release_stage"] = _targetStage.Name;
        variables["environment"] = _targetStage.Environment.ToLowerInvariant();
        variables["component"] = _targetStage.Component.ToLowerInvariant();
        variables["source_commit_sha"] = _release.SourceCommitSha!;

        // A stage with no workflow name throws while the request is being built, before anything
        // is dispatched. If dispatch throws, the release is left unchanged because the status
        // update comes afterwards.
        await dispatcher.Execute(new DispatchPipelineCommand(Repository.Id,
            new RequestDispatchDevOpsPipeline
            {
                WorkflowFileName = !string.IsNullOrWhiteSpace(_targetStage.WorkflowFileName)
                    ? _targetStage.WorkflowFileName
                    : throw HttpError.Conflict("O workflow do subprojeto nao foi preservado nesta release."),
                Reference = _release.SourceReference,
                DeploymentAgentId = _targetStage.DeploymentAgentId,
                Inputs = variables
            },
            command.CancellationToken));

        // The release-level status becomes queued whatever the other stages' states are.
        _release.Status = "queued";
        _release.StagesJson = DevOpsDefinitionSerialization.MarkStageQueued(
            _release.StagesJson,
            _targetStage.Environment,
            _targetStage.Component,
            correlationId);
        _release.UpdatedAt = DateTimeOffset.UtcNow;
        await unitOfWork.CommitAsync();
        return ListRepositoryReleasesUseCase.Map(_release);
    }
}
