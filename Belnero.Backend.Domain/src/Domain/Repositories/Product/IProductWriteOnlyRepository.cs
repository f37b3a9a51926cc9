/*
 * Adds a single product through one awaited call that takes no cancellation token.
 */
namespace Belnero.Backend.Domain.Repositories.Product;

public interface IProductWriteOnlyRepository
{
    Task AddAsync(Entities.Product prod);
}
