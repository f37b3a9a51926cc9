/*
 * Holds the issuer, audience, signing key and token lifetime in minutes that JwtTokenGenerator and
 * JwtTokenValidator read.
 */
namespace Belnero.Backend.Infrastructure.Security.Tokens.Generator;

public sealed class JwtOptions
{
    public string Issuer { get; set; } = string.Empty;
    public string Audience { get; set; } = string.Empty;
    public string SigningKey { get; set; } = string.Empty;
    public uint ExpirationTimeMinutes { get; set; }
}
