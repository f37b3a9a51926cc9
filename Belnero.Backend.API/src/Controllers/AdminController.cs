/*
 * Exposes user and company administration endpoints under api/Admin. Each action gets its use case
 * from dependency injection through [FromServices], passes it the bound query, route or body
 * value, and wraps the result in an HTTP status. The controller holds no state, and no action
 * depends on another having run first. The class-level [Authorize] requires an authenticated
 * caller, and each action further restricts access by role.
 */
using Belnero.Backend.Application.UseCases.Admin.Commands.Delete;
using Belnero.Backend.Application.UseCases.Admin.Commands.List;
using Belnero.Backend.Application.UseCases.Admin.Commands.Register;
using Belnero.Backend.Application.UseCases.Admin.Commands.Update;
using Belnero.Backend.Application.UseCases.Company.Commands.Delete;
using Belnero.Backend.Application.UseCases.Company.Commands.Provision;
using Belnero.Backend.Application.UseCases.Company.Commands.Register;
using Belnero.Backend.Application.UseCases.Company.Commands.Update;
using Belnero.Backend.Application.UseCases.Company.Queries.GetById;
using Belnero.Backend.Application.UseCases.Company.Queries.List;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Request.User;
using Belnero.Shared.Request.Company;
using Belnero.Shared.Response.Company;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// [controller] resolves to the class name minus the Controller suffix, so every URL here starts
/// with api/Admin, and renaming the class changes all of them.
/// </summary>
[Route("api/[controller]")]
[ApiController]
[Authorize]
public class AdminController : ControllerBase
{
    /// <summary>
    /// A comma-separated Roles list admits a caller holding either role, and this check runs on top
    /// of the class-level authentication requirement.
    /// </summary>
    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpGet("user/list")]
    [ProducesResponseType(typeof(ResponseUserProfile), 200)]
    public async Task<IActionResult> GetUserList(
        [FromServices] IListUserUseCase listUser,
        [FromQuery] PageParams pageParams)
    {
        // The paging values are passed through unchecked, so any limits on page number or size are
        // applied inside the use case.
        var users = await listUser.Execute(pageParams);

        return Ok(users);
    }

    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpGet("user/get")]
    [ProducesResponseType(typeof(ResponseUser), 200)]
    public async Task<IActionResult> GetUserById(
        [FromQuery] Guid? userId,
        [FromServices] IGetUserUseCase findUser)
    {
        var user = await findUser.Execute(userId);
        return Ok(user);
    }

    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpPost("user/create")]
    [ProducesResponseType(typeof(ResponseUser), 201)]
    public async Task<IActionResult> CreateUser(
        [FromBody] RequestAdminUser request,
        [FromServices] IRegisterAdminUseCase registerUser)
    {
        var result = await registerUser.Execute(request);

        // The empty URI gives a 201 with no resource location; the created user is returned only
        // in the body.
        return Created("", result);
    }

    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpPut("user/update")]
    [ProducesResponseType(typeof(ResponseUser), 200)]
    public async Task<IActionResult> UpdateUser(
     [FromBody] RequestAdminUser request,
     [FromServices] IUpdateAdminUserUseCase updateUser)
    {
        // The same RequestAdminUser type serves create and update, so identifying the user to
        // update depends on what the request carries.
        var result = await updateUser.Execute(request);
        return Ok(result);
    }

    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpDelete("user/{userId:guid}")]
    [ProducesResponseType(204)]
    public async Task<IActionResult> DeleteUser(
    [FromRoute] Guid userId,
    [FromServices] IDeleteAdminUserUseCase deleteUser)
    {
        // Nothing is returned on success; 204 is sent once the use case completes without
        // throwing.
        await deleteUser.Execute(userId);
        return NoContent();
    }

    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpGet("company/list")]
    [ProducesResponseType(typeof(IList<ResponseCompany>), 200)]
    public async Task<IActionResult> GetCompanyList(
        [FromServices] IListCompaniesUseCase listCompanies,
        [FromQuery] PageParams pageParams)
    {
        return Ok(await listCompanies.Execute(pageParams));
    }

    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpGet("company/get")]
    [ProducesResponseType(typeof(ResponseCompany), 200)]
    public async Task<IActionResult> GetCompanyById(
        [FromQuery] long companyId,
        [FromServices] IGetCompanyByIdUseCase findCompany)
    {
        // A null result is turned into the exception built by HttpError.NotFound before Ok is
        // called, so Ok only ever wraps a non-null company.
        return Ok(await findCompany.Execute(companyId) ?? throw HttpError.NotFound("Empresa nao encontrada."));
    }

    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpPost("company/create")]
    [ProducesResponseType(typeof(ResponseCompany), 201)]
    public async Task<IActionResult> CreateCompany(
        [FromBody] RequestCompany request,
        [FromServices] IRegisterCompanyUseCase registerCompany)
    {
        // As with user creation, 201 is returned with an empty location and the new company in the
        // body.
        return Created("", await registerCompany.Execute(request));
    }

    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpPut("company/update")]
    [ProducesResponseType(typeof(ResponseCompany), 200)]
    public async Task<IActionResult> UpdateCompany(
        [FromBody] RequestCompany request,
        [FromServices] IUpdateCompanyUseCase updateCompany)
    {
        return Ok(await updateCompany.Execute(request));
    }

    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpDelete("company/{companyId:long}")]
    [ProducesResponseType(204)]
    public async Task<IActionResult> DeleteCompany(
        [FromRoute] long companyId,
        [FromServices] IDeleteCompanyUseCase deleteCompany)
    {
        await deleteCompany.Execute(companyId);
        return NoContent();
    }

    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpPost("company/provision")]
    [ProducesResponseType(typeof(ResponseCompany), 200)]
    public async Task<IActionResult> ProvisionCompany(
        [FromBody] RequestProvisionCompany request,
        [FromServices] IProvisionCompanyUseCase provisionCompany)
    {
        // Provisioning answers 200 with the resulting company rather than 201, even though it is a
        // POST.
        return Ok(await provisionCompany.Execute(request));
    }
}
