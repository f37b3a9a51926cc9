/*
 * Lists and saves payroll records under api/hr/payroll. Access needs a Payroll Manager or
 * administrator role, and the class carries the PAYROLL module code.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.HumanResources.Payroll;
using Belnero.Shared.Request.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Authorize(Roles = "Administrator,Company Administrator,Payroll Manager")]
[ApiController]
[RequireCommercialModule("PAYROLL")]
[Route("api/hr/payroll")]
public sealed class HumanResourcesPayrollController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(IList<Shared.Response.User.ResponseEmployeePayrollRecord>), StatusCodes.Status200OK)]
    public async Task<IActionResult> List([FromServices] IListEmployeePayrollUseCase listPayroll)
    {
        var response = await listPayroll.Execute();
        return Ok(response);
    }

    [HttpPost]
    [ProducesResponseType(typeof(Shared.Response.User.ResponseEmployeePayrollRecord), StatusCodes.Status201Created)]
    public async Task<IActionResult> Save([FromBody] RequestEmployeePayrollRecord request, [FromServices] ISaveEmployeePayrollUseCase savePayroll)
    {
        var response = await savePayroll.Execute(request);
        // Zero or negative Ids give 201 as creations, and positive Ids give 200 as updates.
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }
}
