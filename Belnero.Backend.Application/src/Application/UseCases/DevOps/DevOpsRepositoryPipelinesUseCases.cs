/*
 * Implements the repository-scoped pipeline use cases: listing runners, deployment agents and
 * artifacts, saving a deployment agent, and dispatching a workflow. Each class supplies the
 * repository id, cancellation token and required permission to RepositoryUseCaseBase. Its
 * ExecuteCore then works against the Repository, CompanyId and Provider members that the base
 * exposes. Calls to the git provider go through DevOpsUseCaseSupport.ProviderCallAsync. Deployment
 * agents live in the local agent store and can be linked to remote runners by ExternalRunnerId.
 * Dispatch merges the stored pipeline variables and the agent settings into the workflow inputs
 * before it sends them.
 */
using FluentValidation;
using Belnero.Backend.Application.Validators.DevOpsValidator;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Models.DevOps;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Communication;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.DevOps;
using Belnero.Shared.Response.DevOps;
using Microsoft.Extensions.Configuration;

namespace Belnero.Backend.Application.UseCases.DevOps;

/// <summary>
/// Lists the repository's runners exactly as the provider reports them, with no local agent data
/// mixed in.
/// </summary>
public sealed class ListRepositoryPipelineAgentsUseCase(
    ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider)
    : RepositoryUseCaseBase<RepositoryPipelineAgentsQuery, IReadOnlyList<ResponseDevOpsPipelineAgent>>(loggedUser, repositories, provider), IListRepositoryPipelineAgentsUseCase
{
    protected override long RepositoryId(RepositoryPipelineAgentsQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryPipelineAgentsQuery request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(RepositoryPipelineAgentsQuery request) => DevOpsRepositoryPermission.ManageResources;

    /// <summary>
    /// Each provider runner is mapped one to one, so an empty provider list gives an empty
    /// response.
    /// </summary>
    protected override async Task<IReadOnlyList<ResponseDevOpsPipelineAgent>> ExecuteCore(RepositoryPipelineAgentsQuery request) =>
        (await DevOpsUseCaseSupport.ProviderCallAsync(() =>
            Provider.ListPipelineAgentsAsync(Repository.Owner, Repository.Name, request.CancellationToken))).Select(DevOpsRepositoryMapper.Map).ToList();
}

/// <summary>
/// Returns the stored agent configurations first, then the provider runners that no configuration
/// links by id.
/// </summary>
public sealed class ListRepositoryDeploymentAgentsUseCase(
    ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider, IDevOpsDeploymentAgentStore agents)
    : RepositoryUseCaseBase<RepositoryDeploymentAgentsQuery, IReadOnlyList<ResponseDevOpsDeploymentAgent>>(loggedUser, repositories, provider), IListRepositoryDeploymentAgentsUseCase
{
    protected override long RepositoryId(RepositoryDeploymentAgentsQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryDeploymentAgentsQuery request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(RepositoryDeploymentAgentsQuery request) => DevOpsRepositoryPermission.ManageResources;

    protected override async Task<IReadOnlyList<ResponseDevOpsDeploymentAgent>> ExecuteCore(RepositoryDeploymentAgentsQuery request)
    {
        // Both sources are loaded before any merging, so each configuration is matched against one
        // in-memory snapshot of the remote runners.
        var configurations = await agents.ListAsync(CompanyId, Repository.Id, request.CancellationToken);
        var remoteAgents = await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.ListPipelineAgentsAsync(Repository.Owner, Repository.Name, request.CancellationToken));
        // Only configurations with an ExternalRunnerId count here, so a runner matched by name
        // alone still appears again in the unlinked list below.
        var configuredExternalIds = configurations.Where(item => item.ExternalRunnerId.HasValue).Select(item => item.ExternalRunnerId!.Value).ToHashSet();
        var response = configurations.Select(configuration =>
        {
            var mapped = DevOpsRepositoryMapper.Map(configuration);
            // A linked configuration is matched by runner id. An unlinked one falls back to a
            // case-insensitive name match, so "Build" finds a remote "build".
            var remote = configuration.ExternalRunnerId.HasValue
                ? remoteAgents.FirstOrDefault(item => item.Id == configuration.ExternalRunnerId.Value)
                : remoteAgents.FirstOrDefault(item => item.Name.Equals(configuration.Name, StringComparison.OrdinalIgnoreCase));
            mapped.Configured = true;
            // A disabled configuration always reports "disabled". An enabled one takes the remote
            // status, or "offline" when no remote runner matched.
            mapped.Status = configuration.Enabled ? remote?.Status ?? "offline" : "disabled";
            mapped.Version = remote?.Version;
            return mapped;
        }).ToList();
        // Unlinked runners get placeholder deployment settings: capacity 1, source port 443, SSH
        // on port 22, and a source host taken from CloneUrl, then the provider base URL, then an
        // empty string.
        response.AddRange(remoteAgents.Where(remote => !configuredExternalIds.Contains(remote.Id)).Select(remote => new ResponseDevOpsDeploymentAgent
        {
            ExternalRunnerId = remote.Id,
            RepositoryId = Repository.Id,
            Name = remote.Name,
            Description = remote.Description,
            Enabled = true,
            Ephemeral = remote.Ephemeral,
            Capacity = 1,
            Labels = string.Join(", ", remote.Labels),
            SourceType = "Repository",
            SourceHost = Repository.CloneUrl ?? Provider.Status.BaseUrl ?? string.Empty,
            SourcePort = 443,
            SourcePath = Repository.FullName,
            DeploymentProtocol = "SSH",
            DeploymentPort = 22,
            Configured = false,
            Status = remote.Status,
            Version = remote.Version,
        }));
        return response;
    }
}

/// <summary>
/// Creates or updates one deployment agent. It can link the agent to an existing remote runner or
/// register a new runner with the provider.
/// </summary>
public sealed class SaveRepositoryDeploymentAgentUseCase(
    ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider,
    IDevOpsDeploymentAgentStore agents, IUnityOfWork unitOfWork)
    : RepositoryUseCaseBase<SaveDeploymentAgentCommand, ResponseDevOpsDeploymentAgentSave>(loggedUser, repositories, provider), ISaveRepositoryDeploymentAgentUseCase
{
    /// <summary>
    /// Set by ValidateRepositoryRules when an AgentId is given. ExecuteCore treats null as "create
    /// a new agent".
    /// </summary>
    private DevOpsDeploymentAgent? _agent;
    /// <summary>
    /// The remote runner named by ExternalRunnerId, looked up during validation. ExecuteCore uses
    /// it only for the status and version it reports.
    /// </summary>
    private GitPipelineAgent? _linkedRunner;

    protected override long RepositoryId(SaveDeploymentAgentCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(SaveDeploymentAgentCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(SaveDeploymentAgentCommand request) => DevOpsRepositoryPermission.CreateResources;

    /// <summary>
    /// Loads the agent being updated and rejects name or runner clashes before anything is written.
    /// </summary>
    protected override async Task ValidateRepositoryRules(SaveDeploymentAgentCommand command)
    {
        if (command.AgentId.HasValue)
        {
            // Registering a new runner with the provider is accepted only on create. An update
            // that asks for it fails with 422.
            if (command.Request.RegisterInForgejo)
                throw HttpError.UnprocessableEntity("RegisterInForgejo", "O registro no Forgejo ocorre somente ao criar um agente.", "Falha na validacao");
            _agent = await agents.GetAsync(command.AgentId.Value, CompanyId, Repository.Id, command.CancellationToken)
                ?? throw HttpError.NotFound("Configuracao de agente nao encontrada.");
        }
        // The name is trimmed before the lookup, so "web " and "web" collide. On create _agent is
        // null, so any existing match is a conflict. On update, matching the agent itself is
        // allowed.
        var nameOwner = await agents.GetByNameAsync(CompanyId, Repository.Id, command.Request.Name.Trim(), command.CancellationToken);
        if (nameOwner is not null && nameOwner.Id != _agent?.Id)
            throw HttpError.Conflict("Ja existe um agente com esse nome neste repositorio.");
        if (command.Request.ExternalRunnerId.HasValue)
        {
            // A runner may be linked to at most one agent in the repository, checked the same way
            // as the name.
            var runnerOwner = await agents.GetByExternalRunnerAsync(CompanyId, Repository.Id, command.Request.ExternalRunnerId.Value, command.CancellationToken);
            if (runnerOwner is not null && runnerOwner.Id != _agent?.Id)
                throw HttpError.Conflict("Este runner Forgejo ja esta vinculado a outro agente.");
            var remoteAgents = await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.ListPipelineAgentsAsync(Repository.Owner, Repository.Name, command.CancellationToken));
            // The runner must exist in the provider's current list. Otherwise the save fails with
            // 404 before any change.
            _linkedRunner = remoteAgents.FirstOrDefault(item => item.Id == command.Request.ExternalRunnerId.Value)
                ?? throw HttpError.NotFound("Runner nao encontrado no Forgejo.");
        }
    }

    /// <summary>
    /// Reads the _agent and _linkedRunner fields that ValidateRepositoryRules fills in.
    /// </summary>
    protected override async Task<ResponseDevOpsDeploymentAgentSave> ExecuteCore(SaveDeploymentAgentCommand command)
    {
        GitPipelineAgentRegistration? registration = null;
        // Registration runs before the agent is added or committed. It uses the trimmed name and
        // description.
        if (command.Request.RegisterInForgejo)
            registration = await DevOpsUseCaseSupport.ProviderCallAsync(() =>
                Provider.RegisterPipelineAgentAsync(Repository.Owner, Repository.Name, command.Request.Name.Trim(), command.Request.Description?.Trim(), command.Request.Ephemeral, command.CancellationToken));
        // On create, the generated mapping copies the request and the entity is scoped to this
        // company and repository. On update, Apply copies the fields instead.
        if (_agent is null)
        {
            _agent = command.Request.MapToDevOpsDeploymentAgent();
            _agent.CompanyId = CompanyId;
            _agent.RepositoryId = Repository.Id;
            await agents.AddAsync(_agent, command.CancellationToken);
        }
        else Apply(_agent, command.Request);
        // A fresh registration's id replaces any ExternalRunnerId taken from the request.
        if (registration is not null) _agent.ExternalRunnerId = registration.Id;
        // Name, description, labels, timestamp and Active are set after both branches, so create
        // and update store them in the same normalized form.
        _agent.Name = command.Request.Name.Trim();
        _agent.Description = command.Request.Description?.Trim();
        _agent.Labels = NormalizeLabels(command.Request.Labels);
        _agent.UpdatedAt = DateTimeOffset.UtcNow;
        _agent.Active = true;
        await unitOfWork.CommitAsync();
        var agent = DevOpsRepositoryMapper.Map(_agent);
        agent.Configured = true;
        // Disabled gives "disabled". An enabled agent that was just registered gives "offline".
        // Otherwise it takes the linked runner's status, or "offline" when there is no linked
        // runner.
        agent.Status = _agent.Enabled ? registration is null ? _linkedRunner?.Status ?? "offline" : "offline" : "disabled";
        agent.Version = _linkedRunner?.Version;
        // RunnerUuid, RegistrationToken and ForgejoUrl are filled only when a runner was
        // registered in this call, and are null otherwise.
        return new ResponseDevOpsDeploymentAgentSave
        {
            Agent = agent,
            RunnerUuid = registration?.Uuid,
            RegistrationToken = registration?.Token,
            ForgejoUrl = registration is null ? null : Provider.Status.BaseUrl,
        };
    }

    /// <summary>
    /// Update path only: overwrites the stored settings with the request and trims the free-text
    /// host, path, user and credential fields.
    /// </summary>
    private static void Apply(DevOpsDeploymentAgent target, RequestSaveDevOpsDeploymentAgent source)
    {
        target.ExternalRunnerId = source.ExternalRunnerId;
        target.Environment = source.Environment;
        target.Enabled = source.Enabled;
        target.Ephemeral = source.Ephemeral;
        target.Capacity = source.Capacity;
        target.SourceType = source.SourceType;
        target.SourceHost = source.SourceHost.Trim();
        target.SourcePort = source.SourcePort;
        target.SourcePath = source.SourcePath.Trim();
        target.DeploymentProtocol = source.DeploymentProtocol;
        target.DeploymentHost = source.DeploymentHost.Trim();
        target.DeploymentPort = source.DeploymentPort;
        target.DeploymentPath = source.DeploymentPath.Trim();
        target.DeploymentUsername = source.DeploymentUsername.Trim();
        target.AuthenticationType = source.AuthenticationType;
        target.CredentialReference = source.CredentialReference.Trim();
        target.HealthCheckUrl = source.HealthCheckUrl?.Trim();
    }

    /// <summary>
    /// Splits on commas, trims, drops blanks and rejoins with ", ". For example " a, ,b ,c" becomes
    /// "a, b, c", and an all-blank string becomes empty.
    /// </summary>
    private static string NormalizeLabels(string labels) =>
        string.Join(", ", labels.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
}

/// <summary>
/// Lists the repository's pipeline artifacts from the provider, mapped one to one.
/// </summary>
public sealed class ListRepositoryPipelineArtifactsUseCase(
    ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider)
    : RepositoryUseCaseBase<RepositoryPipelineArtifactsQuery, IReadOnlyList<ResponseDevOpsPipelineArtifact>>(loggedUser, repositories, provider), IListRepositoryPipelineArtifactsUseCase
{
    protected override long RepositoryId(RepositoryPipelineArtifactsQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryPipelineArtifactsQuery request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(RepositoryPipelineArtifactsQuery request) => DevOpsRepositoryPermission.ManageResources;

    protected override async Task<IReadOnlyList<ResponseDevOpsPipelineArtifact>> ExecuteCore(RepositoryPipelineArtifactsQuery request) =>
        (await DevOpsUseCaseSupport.ProviderCallAsync(() =>
            Provider.ListPipelineArtifactsAsync(Repository.Owner, Repository.Name, request.CancellationToken))).Select(DevOpsRepositoryMapper.Map).ToList();
}

/// <summary>
/// Sends a workflow dispatch after merging the stored pipeline variables and, optionally, one
/// deployment agent's settings into the inputs.
/// </summary>
public sealed class DispatchRepositoryPipelineUseCase(
    ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider,
    IDevOpsDeploymentAgentStore agents, IDevOpsPipelineDefinitionStore definitions, IDevOpsVariableProtector variableProtector)
    : RepositoryUseCaseBase<DispatchPipelineCommand, ResponseDevOpsOperation>(loggedUser, repositories, provider), IDispatchRepositoryPipelineUseCase
{
    protected override long RepositoryId(DispatchPipelineCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(DispatchPipelineCommand request) => request.CancellationToken;
    /// <summary>
    /// Any deployment agent, or an "environment" input other than "development" (case-insensitive),
    /// needs the stronger non-development permission. A dispatch with no agent and no "environment"
    /// input counts as development. ExecuteCore checks it again on the inputs that are sent, once
    /// the stored pipeline variables are merged in.
    /// </summary>
    protected override DevOpsRepositoryPermission RequiredPermission(DispatchPipelineCommand request) =>
        request.Request.DeploymentAgentId.HasValue ||
        request.Request.Inputs.TryGetValue("environment", out var environment) &&
        !string.Equals(environment, "development", StringComparison.OrdinalIgnoreCase)
            ? DevOpsRepositoryPermission.DeployNonDevelopment
            : DevOpsRepositoryPermission.DeployDevelopment;

    /// <summary>
    /// The permission is checked again on the merged request. A stored "environment" variable can
    /// turn a development-looking dispatch into one that needs DeployNonDevelopment. Access
    /// administrators skip this check.
    /// </summary>
    protected override async Task<ResponseDevOpsOperation> ExecuteCore(DispatchPipelineCommand command)
    {
        var dispatchRequest = await WithPipelineVariables(command);
        if (!IsAccessAdministrator && !DevOpsUseCaseSupport.Allows(RepositoryAccess, RequiredPermission(command with { Request = dispatchRequest })))
            throw HttpError.Forbidden("O usuario nao possui permissao para esta operacao no repositorio.");
        // The agent must belong to this company and repository and be enabled. A disabled agent
        // fails with 409 before anything is sent.
        if (command.Request.DeploymentAgentId.HasValue)
        {
            var agent = await agents.GetAsync(command.Request.DeploymentAgentId.Value, CompanyId, Repository.Id, command.CancellationToken)
                ?? throw HttpError.NotFound("Agente de deploy nao encontrado.");
            if (!agent.Enabled) throw HttpError.Conflict("O agente de deploy selecionado esta desabilitado.");
            dispatchRequest = WithDeploymentAgent(dispatchRequest, agent);
        }
        await DevOpsUseCaseSupport.ProviderCallAsync(() =>
            Provider.DispatchWorkflowAsync(Repository.Owner, Repository.Name, dispatchRequest, command.CancellationToken));
        return new ResponseDevOpsOperation { Message = $"Pipeline {command.Request.WorkflowFileName} adicionada a fila." };
    }

    /// <summary>
    /// When no enabled pipeline definition matches the workflow file name, the caller's request is
    /// returned unchanged.
    /// </summary>
    private async Task<RequestDispatchDevOpsPipeline> WithPipelineVariables(DispatchPipelineCommand command)
    {
        var pipeline = await definitions.GetPipelineByWorkflowAsync(
            CompanyId, Repository.Id, command.Request.WorkflowFileName, command.CancellationToken);
        if (pipeline is null || !pipeline.Enabled) return command.Request;

        var variables = DevOpsDefinitionSerialization.ResolveVariables(pipeline.VariablesJson, variableProtector, false);
        // Caller inputs override the stored variables, except those whose names are flagged as not
        // overridable. For those, the stored value is kept.
        var nonOverrideNames = DevOpsDefinitionSerialization.NonOverrideVariableNames(pipeline.VariablesJson);
        foreach (var input in command.Request.Inputs)
            if (!nonOverrideNames.Contains(input.Key)) variables[input.Key] = input.Value;
        // A blank or whitespace Reference falls back to the pipeline's DefaultReference.
        return new RequestDispatchDevOpsPipeline
        {
            WorkflowFileName = command.Request.WorkflowFileName,
            Reference = string.IsNullOrWhiteSpace(command.Request.Reference) ? pipeline.DefaultReference : command.Request.Reference,
            DeploymentAgentId = command.Request.DeploymentAgentId,
            Inputs = variables,
        };
    }

    /// <summary>
    /// Copies the inputs into a case-insensitive dictionary and then writes the agent keys. The
    /// agent's values replace any caller input with the same key in any casing, such as
    /// "Deploy_Host".
    /// </summary>
    private static RequestDispatchDevOpsPipeline WithDeploymentAgent(RequestDispatchDevOpsPipeline request, DevOpsDeploymentAgent agent)
    {
        var inputs = new Dictionary<string, string>(request.Inputs, StringComparer.OrdinalIgnoreCase)
        {
            ["deployment_agent"] = agent.Name,
            ["deploy_environment"] = agent.Environment.ToLowerInvariant(),
            ["source_type"] = agent.SourceType,
            ["source_host"] = agent.SourceHost,
            ["source_port"] = agent.SourcePort.ToString(),
            ["source_path"] = agent.SourcePath,
            ["deploy_protocol"] = agent.DeploymentProtocol,
            ["deploy_host"] = agent.DeploymentHost,
            ["deploy_port"] = agent.DeploymentPort.ToString(),
            ["deploy_path"] = agent.DeploymentPath,
            ["deploy_user"] = agent.DeploymentUsername,
            ["authentication_type"] = agent.AuthenticationType,
            ["credential_reference"] = agent.CredentialReference,
            ["health_check_url"] = agent.HealthCheckUrl ?? string.Empty,
        };
        // A new request object carries the merged inputs. The workflow name, reference and agent
        // id are copied from the request passed in.
        return new RequestDispatchDevOpsPipeline
        {
            WorkflowFileName = request.WorkflowFileName,
            Reference = request.Reference,
            DeploymentAgentId = request.DeploymentAgentId,
            Inputs = inputs,
        };
    }
}
