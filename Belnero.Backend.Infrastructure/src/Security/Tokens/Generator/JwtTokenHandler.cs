/*
 * Gives derived token classes one shared way to turn the configured signing-key string into a
 * symmetric key built from its UTF-8 bytes.
 */
using Microsoft.IdentityModel.Tokens;
using System.Text;

namespace Belnero.Backend.Infrastructure.Security.Tokens.Generator;

public abstract class JwtTokenHandler
{
    protected SymmetricSecurityKey SecurityKey(string signingKey)
    {
        return new SymmetricSecurityKey(
            Encoding.UTF8.GetBytes(signingKey));
    }
}
