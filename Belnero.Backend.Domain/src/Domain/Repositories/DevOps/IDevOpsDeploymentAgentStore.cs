/*
 * Declares storage for deployment agents. Every lookup is scoped by both company id and repository
 * id, and agents can be listed, fetched by id, by external runner id or by name, or added.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.DevOps;

public interface IDevOpsDeploymentAgentStore
{
    Task<IList<DevOpsDeploymentAgent>> ListAsync(long companyId, long repositoryId, CancellationToken ct = default);

    Task<DevOpsDeploymentAgent?> GetAsync(
        long id,
        long companyId,
        long repositoryId,
        CancellationToken ct = default);

    /// <summary>
    /// The external runner id is a key separate from the agent's own id; a null result means no
    /// agent matches it in that company and repository.
    /// </summary>
    Task<DevOpsDeploymentAgent?> GetByExternalRunnerAsync(
        long companyId,
        long repositoryId,
        long externalRunnerId,
        CancellationToken ct = default);

    Task<DevOpsDeploymentAgent?> GetByNameAsync(
        long companyId,
        long repositoryId,
        string name,
        CancellationToken ct = default);

    Task AddAsync(DevOpsDeploymentAgent agent, CancellationToken ct = default);
}
