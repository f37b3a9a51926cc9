using Belnero.Backend.Application.UseCases.Admin.Commands.Delete;
using Belnero.Backend.Application.UseCases.Admin.Commands.List;
using Belnero.Backend.Application.UseCases.Admin.Commands.Register;
using Belnero.Backend.Application.UseCases.Admin.Commands.Update;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.API.Controllers;

[Route("api/[controller]")]
[ApiController]
[Authorize]
public class AdminController : ControllerBase
{
    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpGet("user/list")]
    [ProducesResponseType(typeof(ResponseUserProfile), 200)]
    public async Task<IActionResult> GetUserList(
        [FromServices] IListUserUseCase listUser,
        [FromQuery] PageParams pageParams)
    {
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

        return Created("", result);
    }

    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpPut("user/update")]
    [ProducesResponseType(typeof(ResponseUser), 200)]
    public async Task<IActionResult> UpdateUser(
     [FromBody] RequestAdminUser request,
     [FromServices] IUpdateAdminUserUseCase updateUser)
    {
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
        await deleteUser.Execute(userId);
        return NoContent();
    }
}
