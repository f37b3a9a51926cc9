/*
 * Pages products with PageParams, or fetches one by Guid; the Guid lookup takes no cancellation
 * token.
 */
using Belnero.Shared.Request.Shared;

namespace Belnero.Backend.Domain.Repositories.Product;

public interface IProductReadOnlyRepository
{
    Task<IList<Entities.Product>> ListAsync(PageParams pageParam, CancellationToken ct = default);
    Task<Entities.Product?> GetByGuidAsync(Guid guid);
}
