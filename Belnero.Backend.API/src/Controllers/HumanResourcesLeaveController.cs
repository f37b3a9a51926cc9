/*
 * Lists and saves employee leave records under api/hr/leaves. Each action hands its work to one
 * injected use case.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.HumanResources.LeaveRequests;
using Belnero.Shared.Request.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Authorize(Roles = "Administrator,Company Administrator,People Manager")]
[ApiController]
[RequireCommercialModule("HR_CORE")]
[Route("api/hr/leaves")]
public sealed class HumanResourcesLeaveController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(IList<Shared.Response.User.ResponseEmployeeLeave>), StatusCodes.Status200OK)]
    public async Task<IActionResult> List([FromServices] IListEmployeeLeavesUseCase listLeaves)
    {
        var response = await listLeaves.Execute();
        return Ok(response);
    }

    [HttpPost]
    [ProducesResponseType(typeof(Shared.Response.User.ResponseEmployeeLeave), StatusCodes.Status201Created)]
    public async Task<IActionResult> Save([FromBody] RequestEmployeeLeave request, [FromServices] ISaveEmployeeLeaveUseCase saveLeave)
    {
        var response = await saveLeave.Execute(request);
        // The status code comes from the request Id: Id 0 gives 201, and Id 15 gives 200.
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }
}
