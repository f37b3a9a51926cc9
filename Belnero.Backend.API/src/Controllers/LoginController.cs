using Belnero.Backend.Application.UseCases.User.Commands.Google;
using Belnero.Backend.Application.UseCases.User.Commands.Login;
using Belnero.Shared.Response;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// Authentication controller.
/// </summary>
[ApiController]
[Route("api/[controller]")]
public class LoginController : BaseController
{
    /// <summary>
    /// Logs a user in.
    /// </summary>
    /// <param name="request">Login data.</param>
    /// <param name="login">Login use case.</param>
    /// <returns>User.</returns>
    [HttpPost]
    [ProducesResponseType(typeof(ResponseUser), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ResponseError), StatusCodes.Status401Unauthorized)]
    public async Task<IActionResult> Login([FromBody] RequestLogin request, [FromServices] ILoginUseCase login)
    {
        // This endpoint has no Authorize attribute, so callers reach it before they hold any
        // credentials. Failed sign-in is documented as 401, raised by the use case, not by this
        // action.
        ResponseUser response = await login.Execute(request);

        return Ok(response);
    }

    /// <summary>
    /// Logs a user in using a Google identity token.
    /// </summary>
    /// <param name="request">Google authentication data.</param>
    /// <param name="googleAuth">Google auth use case.</param>
    /// <returns>User.</returns>
    [HttpPost("google")]
    [ProducesResponseType(typeof(ResponseUser), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ResponseError), StatusCodes.Status401Unauthorized)]
    public async Task<IActionResult> Google([FromBody] RequestGoogleAuth request, [FromServices] IGoogleAuthUseCase googleAuth)
    {
        // The use case receives the Google identity token as sent. Any check of that token happens
        // in the use case, not here.
        ResponseUser response = await googleAuth.Execute(request);

        return Ok(response);
    }
}
