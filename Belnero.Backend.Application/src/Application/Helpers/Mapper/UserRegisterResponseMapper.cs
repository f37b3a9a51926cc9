/*
 * Adds a freshly generated JWT to a user response and returns the same instance.
 */
using Belnero.Backend.Domain.Security.Tokens;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.Helpers.Mapper;

public sealed class UserRegisterResponseMapper(IJwtTokenGenerator jwtTokenGenerator) : IUserRegisterResponseMapper
{
    public ResponseUser Map(ResponseUser user)
    {
        // This changes the caller's object; the value returned is that object, not a copy.
        user.Token = jwtTokenGenerator.Generate(user);
        return user;
    }
}
