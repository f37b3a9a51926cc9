/*
 * Exposes the current user as a User entity, fetched asynchronously.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Services.LoggedUser;

public interface ILoggedUser
{
    Task<User> User();
}
