/*
 * Contract that turns an updated user entity and message into a response.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.Helpers.Mapper;

public interface IUserUpdateResponseMapper
{
    ResponseUpdateUser Map(Domain.Entities.User user, string message);
}
