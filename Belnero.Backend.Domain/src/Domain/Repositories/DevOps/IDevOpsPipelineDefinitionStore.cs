/*
 * Declares storage for three DevOps record kinds under a company and repository: pipeline
 * definitions, release definitions and releases. Definitions can be fetched by id or by a natural
 * key, the workflow file name or the release definition name. Releases also have an int number
 * source, and they are the only kind with an update member, which is named for status.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.DevOps;

public interface IDevOpsPipelineDefinitionStore
{
    Task<IList<DevOpsPipelineDefinition>> ListPipelinesAsync(
        long companyId,
        long repositoryId,
        CancellationToken ct = default);

    Task<DevOpsPipelineDefinition?> GetPipelineAsync(
        long id,
        long companyId,
        long repositoryId,
        CancellationToken ct = default);

    /// <summary>
    /// Matches on the workflow file name string instead of the id; null when no pipeline matches in
    /// that company and repository.
    /// </summary>
    Task<DevOpsPipelineDefinition?> GetPipelineByWorkflowAsync(
        long companyId,
        long repositoryId,
        string workflowFileName,
        CancellationToken ct = default);

    Task AddPipelineAsync(DevOpsPipelineDefinition definition, CancellationToken ct = default);

    Task<IList<DevOpsReleaseDefinition>> ListReleaseDefinitionsAsync(
        long companyId,
        long repositoryId,
        CancellationToken ct = default);

    Task<DevOpsReleaseDefinition?> GetReleaseDefinitionAsync(
        long id,
        long companyId,
        long repositoryId,
        CancellationToken ct = default);

    Task<DevOpsReleaseDefinition?> GetReleaseDefinitionByNameAsync(
        long companyId,
        long repositoryId,
        string name,
        CancellationToken ct = default);

    Task AddReleaseDefinitionAsync(DevOpsReleaseDefinition definition, CancellationToken ct = default);

    Task<IList<DevOpsRelease>> ListReleasesAsync(
        long companyId,
        long repositoryId,
        CancellationToken ct = default);

    Task<DevOpsRelease?> GetReleaseAsync(
        long id,
        long companyId,
        long repositoryId,
        CancellationToken ct = default);

    /// <summary>
    /// Keyed by company id and release definition id, not by repository id as every other member
    /// here is.
    /// </summary>
    Task<int> NextReleaseNumberAsync(
        long companyId,
        long releaseDefinitionId,
        CancellationToken ct = default);

    Task AddReleaseAsync(DevOpsRelease release, CancellationToken ct = default);
    /// <summary>
    /// Synchronous and returns nothing, unlike the async Add members.
    /// </summary>
    void UpdateReleaseStatus(DevOpsRelease release);
}
