/*
 * Serves the healthcare module under api/healthcare: a board read plus saves for patients,
 * appointments, clinical templates, template fields and encounters. Each action resolves its own
 * use case with [FromServices], awaits Execute and returns the result unchanged. Only the status
 * code comes from the controller.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.Healthcare;
using Belnero.Shared.Request.Healthcare;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// Any one of the three listed roles is enough, and the class also carries the HEALTHCARE_CORE
/// module code for RequireCommercialModule.
/// </summary>
[Authorize(Roles = "Administrator,Company Administrator,Healthcare Manager")]
[ApiController]
[RequireCommercialModule("HEALTHCARE_CORE")]
[Route("api/healthcare")]
public sealed class HealthcareController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(Shared.Response.Healthcare.ResponseHealthcareBoard), StatusCodes.Status200OK)]
    public async Task<IActionResult> Board([FromServices] IListHealthcareBoardUseCase board)
    {
        var response = await board.Execute();
        return Ok(response);
    }

    [HttpPost("patients")]
    [ProducesResponseType(typeof(Shared.Response.Healthcare.ResponseHealthcarePatient), StatusCodes.Status201Created)]
    public async Task<IActionResult> SavePatient([FromBody] RequestHealthcarePatient request, [FromServices] ISaveHealthcarePatientUseCase save)
    {
        var response = await save.Execute(request);
        // A request Id of zero or below counts as a create and gives 201. A positive Id gives 200.
        // The same rule holds for every save in this controller.
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }

    [HttpPost("appointments")]
    [ProducesResponseType(typeof(Shared.Response.Healthcare.ResponseHealthcareAppointment), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveAppointment([FromBody] RequestHealthcareAppointment request, [FromServices] ISaveHealthcareAppointmentUseCase save)
    {
        var response = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }

    [HttpPost("templates")]
    [ProducesResponseType(typeof(Shared.Response.Healthcare.ResponseHealthcareClinicalTemplate), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveTemplate([FromBody] RequestHealthcareClinicalTemplate request, [FromServices] ISaveHealthcareClinicalTemplateUseCase save)
    {
        var response = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }

    [HttpPost("template-fields")]
    [ProducesResponseType(typeof(Shared.Response.Healthcare.ResponseHealthcareClinicalTemplateField), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveTemplateField([FromBody] RequestHealthcareClinicalTemplateField request, [FromServices] ISaveHealthcareClinicalTemplateFieldUseCase save)
    {
        var response = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }

    [HttpPost("encounters")]
    [ProducesResponseType(typeof(Shared.Response.Healthcare.ResponseHealthcareClinicalEncounter), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveEncounter([FromBody] RequestHealthcareClinicalEncounter request, [FromServices] ISaveHealthcareClinicalEncounterUseCase save)
    {
        var response = await save.Execute(request);
        // The location passed to Created is empty, so the 201 body carries the saved encounter and
        // no address for it.
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }
}
