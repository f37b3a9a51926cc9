/*
 * Reads roles as a page, or singly by id or name; only the list and the name lookup accept a
 * cancellation token.
 */
using Belnero.Shared.Request.Shared;

namespace Belnero.Backend.Domain.Repositories.Role;

public interface IRoleReadOnlyRepository
{
    Task<IList<Entities.Role>> ListAsync(PageParams pageParam, CancellationToken ct = default);
    Task<Entities.Role?> GetByIdAsync(long id);
    Task<Entities.Role?> GetByNameAsync(string name, CancellationToken ct = default);
}
