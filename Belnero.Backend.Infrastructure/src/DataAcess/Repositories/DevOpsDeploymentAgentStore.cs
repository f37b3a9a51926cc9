/*
 * Looks up and stages deployment agents for one repository of one company. Every query filters by
 * both ids and by Active, so these lookups never return inactive agents.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

/// <summary>
/// db is the shared context captured by the primary constructor.
/// </summary>
public sealed class DevOpsDeploymentAgentStore(PartnerWordDbContext db) : IDevOpsDeploymentAgentStore
{
    /// <summary>
    /// Returns an untracked list sorted by environment and then by name.
    /// </summary>
    public async Task<IList<DevOpsDeploymentAgent>> ListAsync(long companyId, long repositoryId, CancellationToken ct = default) =>
        await db.Set<DevOpsDeploymentAgent>().AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.RepositoryId == repositoryId && x.Active)
            .OrderBy(x => x.Environment)
            .ThenBy(x => x.Name)
            .ToListAsync(ct);

    /// <summary>
    /// The single-agent lookups are tracked, so changes to a returned agent are saved with the
    /// context. An id that belongs to another company or repository yields null.
    /// </summary>
    public Task<DevOpsDeploymentAgent?> GetAsync(long id, long companyId, long repositoryId, CancellationToken ct = default) =>
        db.Set<DevOpsDeploymentAgent>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.RepositoryId == repositoryId && x.Active, ct);

    public Task<DevOpsDeploymentAgent?> GetByExternalRunnerAsync(long companyId, long repositoryId, long externalRunnerId, CancellationToken ct = default) =>
        db.Set<DevOpsDeploymentAgent>().FirstOrDefaultAsync(x => x.CompanyId == companyId && x.RepositoryId == repositoryId && x.ExternalRunnerId == externalRunnerId && x.Active, ct);

    public Task<DevOpsDeploymentAgent?> GetByNameAsync(long companyId, long repositoryId, string name, CancellationToken ct = default) =>
        db.Set<DevOpsDeploymentAgent>().FirstOrDefaultAsync(x => x.CompanyId == companyId && x.RepositoryId == repositoryId && x.Name == name && x.Active, ct);

    /// <summary>
    /// Only stages the agent. It is written when the context is saved.
    /// </summary>
    public async Task AddAsync(DevOpsDeploymentAgent agent, CancellationToken ct = default) =>
        await db.Set<DevOpsDeploymentAgent>().AddAsync(agent, ct);
}
