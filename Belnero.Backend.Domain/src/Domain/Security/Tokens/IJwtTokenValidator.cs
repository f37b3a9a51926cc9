/*
 * Checks a JWT string and returns a Guid user identifier from it.
 */
namespace Belnero.Backend.Domain.Security.Tokens;

public interface IJwtTokenValidator
{
    Guid ValidateAndGetUserIdentifier(string jwtToken);
}
