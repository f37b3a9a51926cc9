/*
 * Adds a new user through one awaited call that takes no cancellation token.
 */
namespace Belnero.Backend.Domain.Repositories.User;

public interface IUserWriteOnlyRepository
{
    Task AddAsync(Entities.User user);
}
