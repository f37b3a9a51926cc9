/*
 * Reads and stages DevOps repository records and per-user access rows through the injected EF Core
 * context, and every query filters by company. The listings and GetAsync return only active
 * repositories, while the external-id and name lookups also match inactive ones. Access comes from
 * DevOpsRepositoryAccess rows: ListAccessibleAsync keeps repositories where the user holds any
 * flag, and HasPermissionAsync checks one named permission, with ManageRepository counting for
 * each of the others. Listings and GetAccessAsync return untracked entities. GetAsync and the
 * external-id and name lookups return tracked entities, so edits to them are written on the
 * context's next save.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class DevOpsRepositoryStore : IDevOpsRepositoryStore
{
    private readonly PartnerWordDbContext _db;

    public DevOpsRepositoryStore(PartnerWordDbContext db)
    {
        _db = db;
    }
    /// <summary>
    /// Untracked read of the company's active repositories, sorted by FullName; an unknown company
    /// yields an empty list, not null.
    /// </summary>
    public async Task<IList<DevOpsRepository>> ListAsync(long companyId, CancellationToken ct = default)
    {
        return await _db.Set<DevOpsRepository>()
                        .AsNoTracking()
                        .Where(x => x.CompanyId == companyId && x.Active)
                        .OrderBy(x => x.FullName)
                        .ToListAsync(ct);
    }

    public async Task<IList<DevOpsRepository>> ListAccessibleAsync(
        long companyId,
        long userId,
        bool administrator,
        CancellationToken ct = default)
    {
        // Company and Active filters apply to everyone; the access filter below is composed onto
        // the same query only for non-administrators.
        var query = _db.Set<DevOpsRepository>()
                       .AsNoTracking()
                       .Where(x => x.CompanyId == companyId && x.Active);

        // Administrators skip the access check and see every active repository of the company.
        if (!administrator)
        {
            // A repository passes if at least one active access row for this user and company has
            // any flag set; a row with all flags false grants nothing, e.g. an active row with
            // only CanDeploy true still lists the repository.
            query = query.Where(x => x.Accesses.Any(access =>
                access.Active &&
                access.CompanyId == companyId &&
                access.UserId == userId &&
                (access.CanView ||
                 access.CanContribute ||
                 access.CanCreateBranch ||
                 access.CanCreatePullRequest ||
                 access.CanApprovePullRequest ||
                 access.CanManageRepository ||
                 access.CanViewPipelines ||
                 access.CanRunPipeline ||
                 access.CanDeploy ||
                 access.CanApproveDeployments ||
                 access.CanManageAgents)));
        }

        return await query
                        .OrderBy(x => x.FullName)
                        .ToListAsync(ct);
    }

    /// <summary>
    /// No AsNoTracking here, so the returned repository is tracked and changes to it are saved with
    /// the context.
    /// </summary>
    public Task<DevOpsRepository?> GetAsync(
        long id,
        long companyId,
        CancellationToken ct = default)
    {
        return _db.Set<DevOpsRepository>()
            .FirstOrDefaultAsync(x =>
                x.Id == id &&
                x.CompanyId == companyId &&
                x.Active,
                ct);
    }

    /// <summary>
    /// Returns the user's active access row for the repository, untracked, or null when none
    /// exists.
    /// </summary>
    public Task<DevOpsRepositoryAccess?> GetAccessAsync(
        long companyId,
        long repositoryId,
        long userId,
        CancellationToken ct = default)
    {
        return _db.Set<DevOpsRepositoryAccess>()
                  .AsNoTracking()
                  .FirstOrDefaultAsync(x =>
                      x.Active &&
                      x.CompanyId == companyId &&
                      x.RepositoryId == repositoryId &&
                      x.UserId == userId,
                      ct);
    }

    public Task<bool> HasPermissionAsync(
        long companyId,
        long repositoryId,
        long userId,
        DevOpsRepositoryPermission permission,
        CancellationToken ct = default)
    {
        // Builds the filtered query once without running it; only the branch chosen below runs it,
        // as an existence check.
        var access = _db.Set<DevOpsRepositoryAccess>()
            .Where(x =>
                x.Active &&
                x.CompanyId == companyId &&
                x.RepositoryId == repositoryId &&
                x.UserId == userId);

        // ManageRepository acts as a superset: a row with CanManageRepository true and CanDeploy
        // false still returns true for Deploy. Any row among several matching ones is enough. An
        // enum value not listed returns false without touching the database.
        return permission switch
        {
            DevOpsRepositoryPermission.View =>
                access.AnyAsync(x => x.CanView || x.CanManageRepository, ct),

            DevOpsRepositoryPermission.Contribute =>
                access.AnyAsync(x => x.CanContribute || x.CanManageRepository, ct),

            DevOpsRepositoryPermission.CreateBranch =>
                access.AnyAsync(x => x.CanCreateBranch || x.CanManageRepository, ct),

            DevOpsRepositoryPermission.CreatePullRequest =>
                access.AnyAsync(x => x.CanCreatePullRequest || x.CanManageRepository, ct),

            DevOpsRepositoryPermission.ApprovePullRequest =>
                access.AnyAsync(x => x.CanApprovePullRequest || x.CanManageRepository, ct),

            DevOpsRepositoryPermission.ManageRepository =>
                access.AnyAsync(x => x.CanManageRepository, ct),

            DevOpsRepositoryPermission.ViewPipelines =>
                access.AnyAsync(x => x.CanViewPipelines || x.CanManageRepository, ct),

            DevOpsRepositoryPermission.RunPipeline =>
                access.AnyAsync(x => x.CanRunPipeline || x.CanManageRepository, ct),

            DevOpsRepositoryPermission.Deploy =>
                access.AnyAsync(x => x.CanDeploy || x.CanManageRepository, ct),

            DevOpsRepositoryPermission.ApproveDeployments =>
                access.AnyAsync(x => x.CanApproveDeployments || x.CanManageRepository, ct),

            DevOpsRepositoryPermission.ManageAgents =>
                access.AnyAsync(x => x.CanManageAgents || x.CanManageRepository, ct),

            _ => Task.FromResult(false)
        };
    }

    /// <summary>
    /// Unlike the other lookups, this and GetByNameAsync do not filter on Active, so they can
    /// return an inactive repository.
    /// </summary>
    public Task<DevOpsRepository?> GetByExternalIdAsync(long companyId, string provider, long externalId, CancellationToken ct = default)
    {
        return _db.Set<DevOpsRepository>().FirstOrDefaultAsync(x => x.CompanyId == companyId && x.Provider == provider && x.ExternalId == externalId, ct);
    }

    public Task<DevOpsRepository?> GetByNameAsync(long companyId, string provider, string owner, string name, CancellationToken ct = default)
    {
        return _db.Set<DevOpsRepository>().FirstOrDefaultAsync(x => x.CompanyId == companyId && x.Provider == provider && x.Owner == owner && x.Name == name, ct);
    }

    /// <summary>
    /// Only stages the insert in the context; nothing reaches the database until the context is
    /// saved.
    /// </summary>
    public async Task AddAsync(DevOpsRepository repository, CancellationToken ct = default)
    {
        await _db.Set<DevOpsRepository>().AddAsync(repository, ct);
    }
}
