/*
 * Authorization filter that requires a Bearer JWT, validates it, and checks that the user it names
 * still exists. The steps run in a fixed order: extract the token from the header, get the user
 * identifier from the validator, then ask the repository about that user. Leaving context.Result
 * unset lets the request continue, and any failure sets a 401 with a JSON body. Expired tokens are
 * flagged with TokenExpired = true, so clients can tell them apart from other rejections.
 */
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Security.Tokens;
using Belnero.Shared.Exceptions.ExceptionBase;
using Belnero.Shared.Exceptions.Helpers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.IdentityModel.Tokens;

namespace Belnero.Backend.API.Filters;

public class AuthenticatedUserFilter : IAsyncAuthorizationFilter
{
    private readonly IJwtTokenValidator _jwtTokenValidator;
    private readonly IUserReadOnlyRepository _userReadOnlyRepository;

    public AuthenticatedUserFilter(IJwtTokenValidator jwtTokenValidator, IUserReadOnlyRepository userReadOnlyRepository)
    {
        _jwtTokenValidator = jwtTokenValidator;
        _userReadOnlyRepository = userReadOnlyRepository;
    }

    public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
    {
        try
        {
            // A missing or malformed header throws here, and the catch blocks below turn that into
            // a 401.
            var token = TokenOnRequest(context);

            var authenticatedUserIdentifier = _jwtTokenValidator.ValidateAndGetUserIdentifier(token);

            var existUser = await _userReadOnlyRepository.ExistUserByGuidAsync(authenticatedUserIdentifier);

            if (existUser == false)
            {
                context.Result = Unauthorized("Usuário sem permissão.");

                return;
            }
        }
        catch (SecurityTokenExpiredException)
        {
            // This catch comes before the bare catch so that expiry keeps its own message and
            // flag.
            context.Result = Unauthorized("Token expirado", true);
        }
        catch (HttpException ex)
        {
            context.Result = Unauthorized(ex.Message);
        }
        catch
        {
            // Any other exception, from validation or from the repository, gets the same generic
            // message.
            context.Result = Unauthorized("Usuário sem permissão.");
        }
    }

    private static string TokenOnRequest(AuthorizationFilterContext context)
    {
        var authentication = context.HttpContext.Request.Headers.Authorization.ToString();

        if (string.IsNullOrWhiteSpace(authentication) || !authentication.StartsWith("Bearer "))
        {
            throw HttpError.Unauthorized("Token inválido ou ausente");
        }

        // Example: "Bearer abc " becomes "abc". The prefix check is case-sensitive, so a header
        // starting with "bearer abc" is rejected above.
        return authentication["Bearer ".Length..].Trim();
    }

    private static UnauthorizedObjectResult Unauthorized(string message, bool tokenExpired = false)
    {
        // The body uses the same Title/Status/Errors shape as ExceptionFilter, plus the
        // TokenExpired flag.
        var errorResponse = new
        {
            Title = "Unauthorized",
            Status = 401,
            Errors = new[] { new { Key = "", Message = message } },
            TokenExpired = tokenExpired
        };

        return new UnauthorizedObjectResult(errorResponse);
    }
}
