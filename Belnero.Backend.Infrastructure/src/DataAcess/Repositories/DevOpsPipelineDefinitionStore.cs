/*
 * Reads and stages pipeline definitions, release definitions and releases through the injected EF
 * Core context, always scoped by company and, except for release numbering, by repository. Lookups
 * and lists return only rows whose Active flag is set. The Add methods and UpdateReleaseStatus
 * only change the context's tracked state, so nothing reaches the database until the caller saves
 * the shared context.
 */
using Microsoft.EntityFrameworkCore;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class DevOpsPipelineDefinitionStore : IDevOpsPipelineDefinitionStore
{
    private readonly PartnerWordDbContext _db;

    public DevOpsPipelineDefinitionStore(PartnerWordDbContext db)
    {
        _db = db;
    }

    /// <summary>
    /// Results are untracked and sorted by name, so editing them and saving the context writes
    /// nothing back.
    /// </summary>
    public async Task<IList<DevOpsPipelineDefinition>> ListPipelinesAsync(long companyId, long repositoryId, CancellationToken ct = default)
    {
        return await _db.Set<DevOpsPipelineDefinition>()
            .AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.RepositoryId == repositoryId && x.Active)
            .OrderBy(x => x.Name)
            .ToListAsync(ct);
    }

    /// <summary>
    /// Unlike the list methods, this returns a tracked entity, so changes made to it are persisted
    /// when the context is saved. It returns null when the id exists but belongs to another company
    /// or repository, or is inactive.
    /// </summary>
    public Task<DevOpsPipelineDefinition?> GetPipelineAsync(long id, long companyId, long repositoryId, CancellationToken ct = default)
    {
        return _db.Set<DevOpsPipelineDefinition>().FirstOrDefaultAsync(
            x => x.Id == id && x.CompanyId == companyId && x.RepositoryId == repositoryId && x.Active, ct);
    }

    public Task<DevOpsPipelineDefinition?> GetPipelineByWorkflowAsync(long companyId, long repositoryId, string workflowFileName, CancellationToken ct = default)
    {
        return _db.Set<DevOpsPipelineDefinition>().FirstOrDefaultAsync(
            x => x.CompanyId == companyId && x.RepositoryId == repositoryId && x.WorkflowFileName == workflowFileName && x.Active, ct);
    }

    /// <summary>
    /// Only marks the entity as added; its database id is normally not assigned until the context
    /// is saved.
    /// </summary>
    public async Task AddPipelineAsync(DevOpsPipelineDefinition definition, CancellationToken ct = default)
    {
        await _db.Set<DevOpsPipelineDefinition>().AddAsync(definition, ct);
    }

    public async Task<IList<DevOpsReleaseDefinition>> ListReleaseDefinitionsAsync(long companyId, long repositoryId, CancellationToken ct = default)
    {
        return await _db.Set<DevOpsReleaseDefinition>()
            .AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.RepositoryId == repositoryId && x.Active)
            .OrderBy(x => x.Name)
            .ToListAsync(ct);
    }

    public Task<DevOpsReleaseDefinition?> GetReleaseDefinitionAsync(long id, long companyId, long repositoryId, CancellationToken ct = default)
    {
        return _db.Set<DevOpsReleaseDefinition>().FirstOrDefaultAsync(
            x => x.Id == id && x.CompanyId == companyId && x.RepositoryId == repositoryId && x.Active, ct);
    }

    public Task<DevOpsReleaseDefinition?> GetReleaseDefinitionByNameAsync(long companyId, long repositoryId, string name, CancellationToken ct = default)
    {
        return _db.Set<DevOpsReleaseDefinition>().FirstOrDefaultAsync(
            x => x.CompanyId == companyId && x.RepositoryId == repositoryId && x.Name == name && x.Active, ct);
    }

    public async Task AddReleaseDefinitionAsync(DevOpsReleaseDefinition definition, CancellationToken ct = default)
    {
        await _db.Set<DevOpsReleaseDefinition>().AddAsync(definition, ct);
    }

    /// <summary>
    /// Capped at the 200 most recently created active releases, newest first.
    /// </summary>
    public async Task<IList<DevOpsRelease>> ListReleasesAsync(long companyId, long repositoryId, CancellationToken ct = default)
    {
        return await _db.Set<DevOpsRelease>()
            .AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.RepositoryId == repositoryId && x.Active)
            .OrderByDescending(x => x.CreatedAt)
            .Take(200)
            .ToListAsync(ct);
    }

    public Task<DevOpsRelease?> GetReleaseAsync(long id, long companyId, long repositoryId, CancellationToken ct = default)
    {
        return _db.Set<DevOpsRelease>().FirstOrDefaultAsync(
            x => x.Id == id && x.CompanyId == companyId && x.RepositoryId == repositoryId && x.Active, ct);
    }

    /// <summary>
    /// Takes the maximum over every release of the definition, inactive ones included, so numbers
    /// of deactivated releases are never handed out again. The repository is not part of the
    /// filter.
    /// </summary>
    public async Task<int> NextReleaseNumberAsync(long companyId, long releaseDefinitionId, CancellationToken ct = default)
    {
        var max = await _db.Set<DevOpsRelease>()
            .Where(x => x.CompanyId == companyId && x.ReleaseDefinitionId == releaseDefinitionId)
            .Select(x => (int?)x.Number).MaxAsync(ct);
        // The nullable projection makes MaxAsync return null instead of throwing when there are no
        // rows, so a first release gets 1. If the highest number is 7, the result is 8.
        return (max ?? 0) + 1;
    }

    public async Task AddReleaseAsync(DevOpsRelease release, CancellationToken ct = default)
    {
        await _db.Set<DevOpsRelease>().AddAsync(release, ct);
    }

    /// <summary>
    /// Attaches the release and flags only Status, StagesJson and UpdatedAt as modified, so saving
    /// the context updates just those three columns. Other changed properties on the object are not
    /// written. The entity must carry its key.
    /// </summary>
    public void UpdateReleaseStatus(DevOpsRelease release)
    {
        _db.Attach(release);
        _db.Entry(release).Property(x => x.Status).IsModified = true;
        _db.Entry(release).Property(x => x.StagesJson).IsModified = true;
        _db.Entry(release).Property(x => x.UpdatedAt).IsModified = true;
    }
}
