/*
 * Handles employee records under api/hr: a paged list, a lookup by GUID, a create and an update.
 * Each action resolves its own use case through [FromServices]. Create and update use separate
 * verbs instead of the Id test used by the other HR saves.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.HumanResources.GetEmployee;
using Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;
using Belnero.Backend.Application.UseCases.HumanResources.SaveEmployee;
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Request.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Authorize(Roles = "Administrator,Company Administrator,People Manager")]
[ApiController]
[RequireCommercialModule("HR_CORE")]
[Route("api/hr")]
public sealed class HumanResourcesController : ControllerBase
{
    [HttpGet("employees")]
    [ProducesResponseType(typeof(IList<Shared.Response.User.ResponseEmployee>), StatusCodes.Status200OK)]
    public async Task<IActionResult> ListEmployees(
        [FromQuery] PageParams request,
        [FromServices] IListEmployeesUseCase listEmployees)
    {
        // PageParams is bound from the query string, so the paging values arrive as URL parameters
        // rather than in a body.
        var response = await listEmployees.Execute(request);
        return Ok(response);
    }

    [HttpGet("employees/{userIdentifier:guid}")]
    [ProducesResponseType(typeof(Shared.Response.User.ResponseEmployee), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetEmployee(
        [FromRoute] Guid userIdentifier,
        [FromServices] IGetEmployeeUseCase getEmployee)
    {
        // A value that is not a GUID fails the route constraint and never reaches this action.
        var response = await getEmployee.Execute(userIdentifier);
        return Ok(response);
    }

    [HttpPost("employees")]
    [ProducesResponseType(typeof(Shared.Response.User.ResponseEmployee), StatusCodes.Status201Created)]
    public async Task<IActionResult> CreateEmployee(
        [FromBody] RequestEmployee request,
        [FromServices] IRegisterEmployeeUseCase registerEmployee)
    {
        var response = await registerEmployee.Execute(request);
        // POST always answers 201 and PUT below always answers 200, even though both take
        // RequestEmployee.
        return Created(string.Empty, response);
    }

    [HttpPut("employees")]
    [ProducesResponseType(typeof(Shared.Response.User.ResponseEmployee), StatusCodes.Status200OK)]
    public async Task<IActionResult> UpdateEmployee(
        [FromBody] RequestEmployee request,
        [FromServices] IUpdateEmployeeUseCase updateEmployee)
    {
        var response = await updateEmployee.Execute(request);
        return Ok(response);
    }
}
