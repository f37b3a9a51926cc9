/*
 * Handles the user's own account: reading the profile, registering, updating, changing the
 * password, editing settings and switching the current company. It also reads and confirms
 * invitations and looks up CPF and CEP values through application services. Each action passes its
 * bound input to an injected use case or service and wraps the result. Only the CEP lookup adds
 * its own check before answering. Every action needs a signed-in user except those marked
 * [AllowAnonymous].
 */
using Belnero.Backend.API.Attributes;
using Belnero.Backend.Application.Services.Address;
using Belnero.Backend.Application.Services.User;
using Belnero.Backend.Application.UseCases.User.Commands.Invitation;
using Belnero.Backend.Application.UseCases.User.Commands.ChangePassword;
using Belnero.Backend.Application.UseCases.User.Commands.CurrentCompany;
using Belnero.Backend.Application.UseCases.User.Commands.Profile;
using Belnero.Backend.Application.UseCases.User.Commands.Register;
using Belnero.Backend.Application.UseCases.User.Commands.Settings;
using Belnero.Backend.Application.UseCases.User.Commands.Update;
using Belnero.Shared.Communication.Contracts;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// [controller] resolves to "User", so routes are api/User/..., and the bare [Authorize] requires
/// only an authenticated user, with no role.
/// </summary>
[Route("api/[controller]")]
[ApiController]
[Authorize]
public class UserController : ControllerBase
{
    [HttpGet("profile")]
    [ProducesResponseType(typeof(ResponseUserProfile), 200)]
    public async Task<IActionResult> Profile([FromServices] IUserProfileUseCase userProfile)
    {
        var response = await userProfile.Execute();
        return Ok(response);
    }


    /// <summary>
    /// [AllowAnonymous] overrides the class-level [Authorize], so registration works without a
    /// signed-in user; the two invitation endpoints below do the same.
    /// </summary>
    [AllowAnonymous]
    [HttpPost("register")]
    [ProducesResponseType(typeof(ResponseUser), 201)]
    public async Task<IActionResult> Register([FromBody] RequestUser request, [FromServices] IRegisterUserUseCase register)
    {
        var response = await register.Execute(request);
        return Created(string.Empty, response);
    }

    [HttpPut("update")]
    [ProducesResponseType(typeof(ResponseUser), 201)]
    public async Task<IActionResult> Update([FromBody] RequestUser request, [FromServices] IUpdateUserUseCase updateUser)
    {
        var response = await updateUser.Execute(request);
        return Ok(response);
    }

    [HttpPut("change-password")]
    [ProducesResponseType(typeof(ResponseUser), 201)]
    public async Task<IActionResult> ChangePassword([FromBody] RequestChangePassword request, [FromServices] IChangePasswordUseCase changePassword)
    {
        var response = await changePassword.Execute(request);
        return Ok(response);
    }

    [HttpPut("settings")]
    [ProducesResponseType(typeof(ResponseUpdateUser), 200)]
    public async Task<IActionResult> UpdateSettings(
        [FromBody] RequestUserSettings request,
        [FromServices] IUpdateUserSettingsUseCase updateSettings)
    {
        var response = await updateSettings.Execute(request);
        return Ok(response);
    }

    [HttpPut("current-company")]
    [ProducesResponseType(typeof(ResponseUser), 200)]
    public async Task<IActionResult> SwitchCurrentCompany(
        [FromBody] RequestSwitchCurrentCompany request,
        [FromServices] ISwitchCurrentCompanyUseCase switchCurrentCompany)
    {
        var response = await switchCurrentCompany.Execute(request);
        return Ok(response);
    }

    /// <summary>
    /// The token comes from the query string and may be missing, in which case null reaches the use
    /// case; any validation of it happens there.
    /// </summary>
    [AllowAnonymous]
    [HttpGet("invitation")]
    [ProducesResponseType(typeof(ResponseUserInvitation), 200)]
    public async Task<IActionResult> GetInvitation(
        [FromQuery] string? token,
        [FromServices] IGetUserInvitationUseCase invitation)
    {
        var response = await invitation.Execute(token);
        return Ok(response);
    }

    [AllowAnonymous]
    [HttpPost("confirm-invitation")]
    [ProducesResponseType(typeof(ResponseUserInvitation), 200)]
    public async Task<IActionResult> ConfirmInvitation(
        [FromBody] RequestConfirmUserInvitation request,
        [FromServices] IConfirmUserInvitationUseCase invitation)
    {
        var response = await invitation.Execute(request);
        return Ok(response);
    }

    [HttpGet("search-cpf")]
    [ProducesResponseType(typeof(ResponseUser), 201)]
    public async Task<IActionResult> SearchCpf([FromQuery] string? cpf, [FromServices] IUserService user)
    {
        // The cpf query value is passed on as received, possibly null, and whatever CpfResponse
        // the service returns is answered with 200.
        CpfResponse response = await user.CpfSearch(cpf);
        return Ok(response);
    }

    [HttpGet("search-cep")]
    [ProducesResponseType(typeof(HubCepResponse), 200)]
    public async Task<IActionResult> SearchCep([FromQuery] string? cep, [FromServices] IAddressService addressService)
    {
        HubCepResponse response = await addressService.CepSearch(cep);
        // The null test comes first so that || short-circuits before status is read. A missing
        // result and status false both become 400, with a message saying that no address could be
        // found for the given CEP.
        if (response is null || !response.status)
        {
            return BadRequest(new { message = "Não foi possível localizar o endereço para o CEP informado." });
        }

        return Ok(response);
    }
}
