/*
 * Serves a single read-only GET that returns payroll settings, limited to the three listed roles
 * and guarded by the PAYROLL module requirement.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.HumanResources.PayrollSettings;
using Belnero.Shared.Response.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Route("api/payroll/settings")]
[ApiController]
[Authorize(Roles = "Administrator,Company Administrator,Payroll Manager")]
[RequireCommercialModule("PAYROLL")]
public sealed class PayrollSettingsController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(ResponsePayrollSettings), StatusCodes.Status200OK)]
    public async Task<IActionResult> List([FromServices] IListPayrollSettingsUseCase listSettings)
    {
        // No input is taken, so what the settings contain is up to the use case.
        ResponsePayrollSettings settings = await listSettings.Execute();
        return Ok(settings);
    }
}
