/*
 * Wraps an updated user, mapped by the generated mapping, together with a message.
 */
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.Helpers.Mapper;

public sealed class UserUpdateResponseMapper : IUserUpdateResponseMapper
{
    public ResponseUpdateUser Map(Domain.Entities.User user, string message) =>
        new() { Message = message, User = user.MapToResponseUser() };
}
