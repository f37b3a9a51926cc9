/*
 * Lists and saves employee benefits under api/hr/benefits. Each action pulls its use case from the
 * container and returns that use case's result unchanged.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.HumanResources.Benefits;
using Belnero.Shared.Request.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Authorize(Roles = "Administrator,Company Administrator,People Manager")]
[ApiController]
[RequireCommercialModule("HR_CORE")]
[Route("api/hr/benefits")]
public sealed class HumanResourcesBenefitController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(IList<Shared.Response.User.ResponseEmployeeBenefit>), StatusCodes.Status200OK)]
    public async Task<IActionResult> List([FromServices] IListEmployeeBenefitsUseCase listBenefits)
    {
        var response = await listBenefits.Execute();
        return Ok(response);
    }

    [HttpPost]
    [ProducesResponseType(typeof(Shared.Response.User.ResponseEmployeeBenefit), StatusCodes.Status201Created)]
    public async Task<IActionResult> Save([FromBody] RequestEmployeeBenefit request, [FromServices] ISaveEmployeeBenefitUseCase saveBenefit)
    {
        var response = await saveBenefit.Execute(request);
        // Id zero or negative gives 201 as a new benefit. Any positive Id, such as 7, gives 200.
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }
}
