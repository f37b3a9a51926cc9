/*
 * Registers bearer-token authentication and authorization, reading the issuer, audience and
 * symmetric signing key from the Settings:Jwt configuration section. A token is accepted only if
 * it matches the issuer, audience and key and is within its lifetime, with no clock tolerance.
 * When a request is refused, the challenge and forbidden events write JSON bodies built by
 * JwtErrorResponse instead of the default responses.
 */
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using System.Security.Claims;
using System.Text;

namespace Belnero.Backend.Infrastructure.Security.Tokens.Configurator;

public static class JwtAuthenticationConfigurator
{
    public static IServiceCollection AddJwtAuthentication(
        this IServiceCollection services,
        IConfiguration configuration)
    {
        var jwtSettings = configuration.GetSection("Settings:Jwt");

        // The key is read while services are registered, so a missing SigningKey makes GetBytes
        // throw at startup rather than on the first request.
        var signingKey = Encoding.UTF8.GetBytes(
            jwtSettings["SigningKey"]!);

        services
            .AddAuthentication("Bearer")
            .AddJwtBearer(options =>
            {
                // A ClockSkew of zero removes the library's default five-minute grace, so a token
                // is refused as soon as its expiry passes. NameClaimType "sub" makes the
                // identity's name the subject, which is the claim JwtTokenGenerator writes.
                options.TokenValidationParameters =
                    new TokenValidationParameters
                    {
                        ValidateIssuer = true,
                        ValidateAudience = true,
                        ValidateIssuerSigningKey = true,
                        ValidateLifetime = true,

                        ValidIssuer = jwtSettings["Issuer"],
                        ValidAudience = jwtSettings["Audience"],

                        IssuerSigningKey =
                            new SymmetricSecurityKey(signingKey),

                        ClockSkew = TimeSpan.Zero,

                        RoleClaimType = ClaimTypes.Role,
                        NameClaimType = "sub"
                    };

                options.Events = new JwtBearerEvents
                {
                    OnChallenge = async context =>
                    {
                        // A failed token writes nothing where it fails; only this challenge, which
                        // runs where authorization is required, writes the 401 body, so anonymous
                        // endpoints still run. HandleResponse suppresses the default challenge
                        // response so only the JSON body below is sent.
                        context.HandleResponse();

                        // The response may already have been started elsewhere; this check stops a
                        // second write.
                        if (context.Response.HasStarted)
                            return;

                        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        context.Response.ContentType = "application/json";

                        // Only an expired token sets tokenExpired to true, so a client can tell
                        // expiry apart from other failures. AuthenticateFailure is null when no
                        // token was sent, which gives the "missing" message.
                        var expired =
                            context.AuthenticateFailure is SecurityTokenExpiredException;

                        await context.Response.WriteAsJsonAsync(
                            JwtErrorResponse.Unauthorized(
                                expired
                                    ? "Token expirado."
                                    : context.AuthenticateFailure != null
                                        ? "Falha na autenticação do token."
                                        : "Token inválido ou ausente.",
                                expired));
                    },

                    OnForbidden = async context =>
                    {
                        // Runs when an authenticated user fails an authorization requirement; the
                        // HasStarted check again avoids writing twice.
                        if (context.Response.HasStarted)
                            return;

                        context.Response.StatusCode =
                            StatusCodes.Status403Forbidden;

                        context.Response.ContentType =
                            "application/json";

                        await context.Response.WriteAsJsonAsync(
                            JwtErrorResponse.Forbidden(
                                "Usuário sem permissão para acessar este recurso."));
                    }
                };
            });

        // AddAuthorization registers the services whose checks trigger the challenge and forbidden
        // events above.
        services.AddAuthorization();

        return services;
    }
}

/// <summary>
/// Both methods return the same shape, so a client can parse 401 and 403 bodies alike. Forbidden
/// always reports tokenExpired as false.
/// </summary>
public static class JwtErrorResponse
{
    public static object Unauthorized(
        string message,
        bool tokenExpired = false)
    {
        return new
        {
            title = "Unauthorized",
            status = StatusCodes.Status401Unauthorized,
            errors = new object[]
            {
                new
                {
                    // An empty key ties the message to no particular field.
                    key = "",
                    message
                }
            },
            tokenExpired
        };
    }

    public static object Forbidden(
        string message)
    {
        return new
        {
            title = "Forbidden",
            status = StatusCodes.Status403Forbidden,
            errors = new object[]
            {
                new
                {
                    key = "",
                    message
                }
            },
            tokenExpired = false
        };
    }
}
