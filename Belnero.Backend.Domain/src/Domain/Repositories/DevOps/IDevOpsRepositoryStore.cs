/*
 * Declares DevOps repository queries within a company. It lists all repositories or only those a
 * user can access, and fetches one by id, by provider plus external id, or by provider, owner and
 * name. It also returns a user's access entry and checks one DevOpsRepositoryPermission value.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.DevOps;

public interface IDevOpsRepositoryStore
{
    Task<IList<DevOpsRepository>> ListAsync(long companyId, CancellationToken ct = default);
    /// <summary>
    /// The caller passes in the administrator flag; it is not looked up here.
    /// </summary>
    Task<IList<DevOpsRepository>> ListAccessibleAsync(
        long companyId,
        long userId,
        bool administrator,
        CancellationToken ct = default);
    Task<DevOpsRepository?> GetAsync(long id, long companyId, CancellationToken ct = default);
    Task<DevOpsRepositoryAccess?> GetAccessAsync(
        long companyId,
        long repositoryId,
        long userId,
        CancellationToken ct = default);
    /// <summary>
    /// Checks a single permission and returns a bool, so testing several permissions takes one call
    /// each.
    /// </summary>
    Task<bool> HasPermissionAsync(
        long companyId,
        long repositoryId,
        long userId,
        DevOpsRepositoryPermission permission,
        CancellationToken ct = default);

    Task<DevOpsRepository?> GetByExternalIdAsync(
        long companyId,
        string provider,
        long externalId,
        CancellationToken ct = default);

    Task<DevOpsRepository?> GetByNameAsync(
        long companyId,
        string provider,
        string owner,
        string name,
        CancellationToken ct = default);

    Task AddAsync(DevOpsRepository repository, CancellationToken ct = default);
}
