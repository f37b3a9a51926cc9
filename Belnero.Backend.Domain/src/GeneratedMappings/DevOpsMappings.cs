/*
 * Copies incoming DevOps request objects onto domain entities: repository creation, repository
 * access grants, pipeline definitions, release definitions and deployment agents. Each static
 * class pairs an Apply method, which overwrites a fixed set of properties on an entity the caller
 * already holds, with a MapTo method, which creates an empty entity and runs that same Apply
 * method, so both paths assign exactly the same fields. Every method checks its arguments for null
 * before it writes anything. None of these mappings assigns an Id property, so a newly mapped
 * entity keeps whatever Id its constructor leaves.
 */
using System;
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Request.DevOps;

namespace Belnero.Backend.GeneratedMappings;

public static class RequestCreateDevOpsRepositoryToDevOpsRepositoryMappingExtensions_99A4151D
{
    /// <summary>
    /// Writes only name, description, default branch and privacy flag, so any other property on an
    /// already loaded repository keeps its current value after the call.
    /// </summary>
    public static void ApplyFromRequestCreateDevOpsRepository(
        this DevOpsRepository target,
        RequestCreateDevOpsRepository source)
    {
        // Both guards run before the first assignment, so a null argument throws
        // ArgumentNullException and leaves target untouched.
        ArgumentNullException.ThrowIfNull(target);
        ArgumentNullException.ThrowIfNull(source);

        target.Name = source.Name;
        target.Description = source.Description;
        target.DefaultBranch = source.DefaultBranch;
        target.IsPrivate = source.IsPrivate;
    }

    /// <summary>
    /// Builds a new entity and delegates to the Apply method, so the list of copied fields is kept
    /// in one place for both creation and update.
    /// </summary>
    public static DevOpsRepository MapToDevOpsRepository(this RequestCreateDevOpsRepository source)
    {
        ArgumentNullException.ThrowIfNull(source);
        var repository = new DevOpsRepository();
        repository.ApplyFromRequestCreateDevOpsRepository(source);
        return repository;
    }
}

public static class RequestSaveDevOpsRepositoryAccessToDevOpsRepositoryAccessMappingExtensions_5B637DBC
{
    /// <summary>
    /// Copies both foreign keys, the access profile and all eleven permission flags exactly as
    /// sent. No flag is derived from another, so a request with CanDeploy true and CanView false
    /// produces an entity with exactly those two values.
    /// </summary>
    public static void ApplyFromRequestSaveDevOpsRepositoryAccess(
        this DevOpsRepositoryAccess target,
        RequestSaveDevOpsRepositoryAccess source)
    {
        ArgumentNullException.ThrowIfNull(target);
        ArgumentNullException.ThrowIfNull(source);

        // The keys come from the request, so applying it to an existing access entity can point
        // that entity at a different repository or user.
        target.RepositoryId = source.RepositoryId;
        target.UserId = source.UserId;
        target.AccessProfile = source.AccessProfile;
        target.CanView = source.CanView;
        target.CanContribute = source.CanContribute;
        target.CanCreateBranch = source.CanCreateBranch;
        target.CanCreatePullRequest = source.CanCreatePullRequest;
        target.CanApprovePullRequest = source.CanApprovePullRequest;
        target.CanManageRepository = source.CanManageRepository;
        target.CanViewPipelines = source.CanViewPipelines;
        target.CanRunPipeline = source.CanRunPipeline;
        target.CanDeploy = source.CanDeploy;
        target.CanApproveDeployments = source.CanApproveDeployments;
        target.CanManageAgents = source.CanManageAgents;
    }

    public static DevOpsRepositoryAccess MapToDevOpsRepositoryAccess(
        this RequestSaveDevOpsRepositoryAccess source)
    {
        ArgumentNullException.ThrowIfNull(source);
        var access = new DevOpsRepositoryAccess();
        access.ApplyFromRequestSaveDevOpsRepositoryAccess(source);
        return access;
    }
}

public static class RequestSaveDevOpsPipelineDefinitionToDevOpsPipelineDefinitionMappingExtensions_5C08947C
{
    /// <summary>
    /// Overwrites the five pipeline fields, including Enabled, on the given entity; fields not
    /// listed here keep their values.
    /// </summary>
    public static void ApplyFromRequestSaveDevOpsPipelineDefinition(
        this DevOpsPipelineDefinition target,
        RequestSaveDevOpsPipelineDefinition source)
    {
        ArgumentNullException.ThrowIfNull(target);
        ArgumentNullException.ThrowIfNull(source);

        target.Name = source.Name;
        target.WorkflowFileName = source.WorkflowFileName;
        target.Description = source.Description;
        target.DefaultReference = source.DefaultReference;
        target.Enabled = source.Enabled;
    }

    public static DevOpsPipelineDefinition MapToDevOpsPipelineDefinition(
        this RequestSaveDevOpsPipelineDefinition source)
    {
        ArgumentNullException.ThrowIfNull(source);
        var pipelineDefinition = new DevOpsPipelineDefinition();
        pipelineDefinition.ApplyFromRequestSaveDevOpsPipelineDefinition(source);
        return pipelineDefinition;
    }
}

public static class RequestSaveDevOpsReleaseDefinitionToDevOpsReleaseDefinitionMappingExtensions_AE8434B2
{
    /// <summary>
    /// Copies the release fields along with PipelineDefinitionId. That link is assigned as given,
    /// and nothing here checks that the referenced pipeline definition exists.
    /// </summary>
    public static void ApplyFromRequestSaveDevOpsReleaseDefinition(
        this DevOpsReleaseDefinition target,
        RequestSaveDevOpsReleaseDefinition source)
    {
        ArgumentNullException.ThrowIfNull(target);
        ArgumentNullException.ThrowIfNull(source);

        target.Name = source.Name;
        target.Description = source.Description;
        target.PipelineDefinitionId = source.PipelineDefinitionId;
        target.WorkflowFileName = source.WorkflowFileName;
        target.DefaultReference = source.DefaultReference;
        target.Enabled = source.Enabled;
    }

    public static DevOpsReleaseDefinition MapToDevOpsReleaseDefinition(
        this RequestSaveDevOpsReleaseDefinition source)
    {
        ArgumentNullException.ThrowIfNull(source);
        var releaseDefinition = new DevOpsReleaseDefinition();
        releaseDefinition.ApplyFromRequestSaveDevOpsReleaseDefinition(source);
        return releaseDefinition;
    }
}

public static class RequestSaveDevOpsDeploymentAgentToDevOpsDeploymentAgentMappingExtensions_624B804A
{
    /// <summary>
    /// Transfers every agent setting in one pass, covering runner identity, capacity, labels,
    /// source and deployment endpoints, authentication settings and the health check URL. Each
    /// value is assigned as sent, with no conversion or defaulting.
    /// </summary>
    public static void ApplyFromRequestSaveDevOpsDeploymentAgent(
        this DevOpsDeploymentAgent target,
        RequestSaveDevOpsDeploymentAgent source)
    {
        ArgumentNullException.ThrowIfNull(target);
        ArgumentNullException.ThrowIfNull(source);

        target.ExternalRunnerId = source.ExternalRunnerId;
        target.Name = source.Name;
        target.Description = source.Description;
        target.Environment = source.Environment;
        target.Enabled = source.Enabled;
        target.Ephemeral = source.Ephemeral;
        target.Capacity = source.Capacity;
        target.Labels = source.Labels;
        target.SourceType = source.SourceType;
        target.SourceHost = source.SourceHost;
        // Both ports are assigned without any range check, so whatever value the request holds
        // ends up on the entity.
        target.SourcePort = source.SourcePort;
        target.SourcePath = source.SourcePath;
        target.DeploymentProtocol = source.DeploymentProtocol;
        target.DeploymentHost = source.DeploymentHost;
        target.DeploymentPort = source.DeploymentPort;
        target.DeploymentPath = source.DeploymentPath;
        target.DeploymentUsername = source.DeploymentUsername;
        target.AuthenticationType = source.AuthenticationType;
        target.CredentialReference = source.CredentialReference;
        target.HealthCheckUrl = source.HealthCheckUrl;
    }

    public static DevOpsDeploymentAgent MapToDevOpsDeploymentAgent(
        this RequestSaveDevOpsDeploymentAgent source)
    {
        ArgumentNullException.ThrowIfNull(source);
        var deploymentAgent = new DevOpsDeploymentAgent();
        deploymentAgent.ApplyFromRequestSaveDevOpsDeploymentAgent(source);
        return deploymentAgent;
    }
}
