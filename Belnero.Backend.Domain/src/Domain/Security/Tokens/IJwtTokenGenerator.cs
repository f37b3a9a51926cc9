/*
 * Builds a JWT string from a ResponseUser, the type that BuildUserContextAsync returns.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Domain.Security.Tokens;

public interface IJwtTokenGenerator
{
    string Generate(ResponseUser user);
}
