/*
 * Validates a token outside the request pipeline, checking its issuer, audience, key and lifetime
 * with no clock skew, and returns the user's Guid taken from its subject.
 */
using Belnero.Backend.Domain.Security.Tokens;
using Belnero.Backend.Infrastructure.Security.Tokens.Generator;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace Belnero.Backend.Infrastructure.Security.Tokens.Validator;

public class JwtTokenValidator : JwtTokenHandler, IJwtTokenValidator
{
    private readonly JwtOptions _options;

    public JwtTokenValidator(JwtOptions options)
    {
        _options = options;
    }

    public Guid ValidateAndGetUserIdentifier(string jwtToken)
    {
        var validationParameters = new TokenValidationParameters
        {
            ValidateAudience = true,
            ValidAudience = _options.Audience,
            ValidateIssuer = true,
            ValidIssuer = _options.Issuer,
            ValidateIssuerSigningKey = true,
            IssuerSigningKey = SecurityKey(_options.SigningKey),
            ValidateLifetime = true,
            ClockSkew = TimeSpan.Zero,
            NameClaimType = ClaimTypes.NameIdentifier
        };

        var handler = new JwtSecurityTokenHandler();

        // ValidateToken throws on any failure, such as a bad signature or an expired token, so
        // callers get an exception rather than a false result.
        var principal = handler.ValidateToken(
            jwtToken,
            validationParameters,
            out _);

        // The handler by default maps "sub" to ClaimTypes.NameIdentifier, so the first lookup
        // normally finds the subject. The raw "sub" lookup covers the case where that mapping is
        // turned off.
        var identifier =
            principal.FindFirstValue(ClaimTypes.NameIdentifier)
            ?? principal.FindFirstValue("sub");

        if (!Guid.TryParse(identifier, out var userIdentifier))
        {
            throw new SecurityTokenException(
                "Token sem identificador de usuário válido.");
        }

        return userIdentifier;
    }
}
