/*
 * Declares storage for per-user access entries on DevOps repositories. It also looks up company
 * users and provides two user-level steps: ensuring a member role and bumping the user's context
 * version.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.DevOps;

public interface IDevOpsRepositoryAccessStore
{
    Task<IList<DevOpsRepositoryAccess>> ListAsync(long companyId, CancellationToken ct = default);
    /// <summary>
    /// Takes the full company, repository and user triple; null when that user has no entry on the
    /// repository.
    /// </summary>
    Task<DevOpsRepositoryAccess?> GetAsync(
        long companyId,
        long repositoryId,
        long userId,
        CancellationToken ct = default);

    Task<IList<Entities.User>> ListCompanyUsersAsync(long companyId, CancellationToken ct = default);
    Task<bool> UserBelongsToCompanyAsync(long companyId, long userId, CancellationToken ct = default);
    Task AddAsync(DevOpsRepositoryAccess access, CancellationToken ct = default);
    void Remove(DevOpsRepositoryAccess access);
    Task EnsureMemberRoleAsync(long userId, CancellationToken ct = default);
    /// <summary>
    /// IUserContextCache also keys its entries by user id and an int version.
    /// </summary>
    Task BumpUserContextVersionAsync(long userId, CancellationToken ct = default);
}
