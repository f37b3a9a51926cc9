/*
 * Exposes HTTP endpoints that read a time-attendance board and save schedules, employee schedules,
 * time entries, adjustments and time-bank transactions. Each action gets its use case through
 * [FromServices], hands it the bound request and only turns the result into a status code, so the
 * business rules live in the use cases. Class-level authorization and the
 * RequireCommercialModule("TIME_ATTENDANCE") attribute apply to every action.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// Each action's route starts at api/hr/time-attendance, and the POST actions add one segment, such
/// as api/hr/time-attendance/entries.
/// </summary>
[Route("api/hr/time-attendance")]
[ApiController]
[Authorize(Roles = "Administrator,Company Administrator,Time Attendance Manager")]
[RequireCommercialModule("TIME_ATTENDANCE")]
public sealed class TimeAttendanceController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(ResponseTimeAttendanceBoard), 200)]
    public async Task<IActionResult> Board([FromServices] IListTimeAttendanceBoardUseCase board)
        => Ok(await board.Execute());

    [HttpPost("schedules")]
    [ProducesResponseType(typeof(ResponseWorkSchedule), 201)]
    public async Task<IActionResult> SaveSchedule(
        [FromBody] RequestWorkSchedule request,
        [FromServices] ISaveWorkScheduleUseCase save)
    {
        var response = await save.Execute(request);
        // One use case serves both insert and update. After it runs, a positive request Id gives
        // 200 OK, and Id 0 or below gives 201 Created with an empty Location; for example, Id 0
        // gives 201 and Id 7 gives 200.
        return request.Id > 0 ? Ok(response) : Created(string.Empty, response);
    }

    [HttpPost("employee-schedules")]
    [ProducesResponseType(typeof(ResponseEmployeeWorkSchedule), 201)]
    public async Task<IActionResult> SaveEmployeeSchedule(
        [FromBody] RequestEmployeeWorkSchedule request,
        [FromServices] ISaveEmployeeWorkScheduleUseCase save)
    {
        var response = await save.Execute(request);
        return request.Id > 0 ? Ok(response) : Created(string.Empty, response);
    }

    [HttpPost("entries")]
    [ProducesResponseType(typeof(ResponseTimeEntry), 201)]
    public async Task<IActionResult> SaveEntry(
        [FromBody] RequestTimeEntry request,
        [FromServices] ISaveTimeEntryUseCase save)
    {
        var response = await save.Execute(request);
        return request.Id > 0 ? Ok(response) : Created(string.Empty, response);
    }

    [HttpPost("adjustments")]
    [ProducesResponseType(typeof(ResponseTimeAdjustment), 201)]
    public async Task<IActionResult> SaveAdjustment(
        [FromBody] RequestTimeAdjustment request,
        [FromServices] ISaveTimeAdjustmentUseCase save)
    {
        var response = await save.Execute(request);
        return request.Id > 0 ? Ok(response) : Created(string.Empty, response);
    }

    [HttpPost("bank")]
    [ProducesResponseType(typeof(ResponseTimeBankTransaction), 201)]
    public async Task<IActionResult> SaveBankTransaction(
        [FromBody] RequestTimeBankTransaction request,
        [FromServices] ISaveTimeBankTransactionUseCase save)
    {
        var response = await save.Execute(request);
        // Time-bank transactions use the same Id-based choice between 200 and 201 as the other
        // save actions.
        return request.Id > 0 ? Ok(response) : Created(string.Empty, response);
    }
}
