/*
 * Serves automation runs for the caller's company: listing runs, fetching one run, downloading a
 * captured frame, and starting a weather automation. Every action first builds an
 * AutomationRequestContext from the token's claims through GetAutomationContext, then passes the
 * company id to IAutomationRunner, so each lookup is requested for that company only. Access needs
 * one of three roles plus a subscription to the AUTOMATION_CORE module, which the filter attribute
 * checks before any action runs.
 */
using System.Security.Claims;
using Belnero.Backend.Application.UseCases.Automations;
using Belnero.Backend.API.Filters;
using Belnero.Shared.Request.Automations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Route("api/automations")]
[ApiController]
[Authorize(Roles = "Administrator,Company Administrator,Automation Manager")]
// The whole automations family is gated behind the AUTOMATION_CORE commercial module.
[RequireCommercialModule("AUTOMATION_CORE")]
public sealed class AutomationsController : ControllerBase
{
    [HttpGet("runs")]
    [ProducesResponseType(typeof(IReadOnlyCollection<Shared.Response.Automations.ResponseAutomationRun>), 200)]
    public async Task<IActionResult> Runs([FromServices] IAutomationRunner runner, CancellationToken ct)
    {
        var context = GetAutomationContext();
        return Ok(await runner.ListRunsAsync(context.CompanyId, ct));
    }

    [HttpGet("runs/{runId:guid}")]
    [ProducesResponseType(typeof(Shared.Response.Automations.ResponseAutomationRun), 200)]
    [ProducesResponseType(404)]
    public async Task<IActionResult> Run(Guid runId, [FromServices] IAutomationRunner runner, CancellationToken ct)
    {
        var context = GetAutomationContext();
        var run = await runner.GetRunAsync(runId, context.CompanyId, ct);
        // A null run, including one that exists under another company, is answered with 404.
        return run is null ? NotFound() : Ok(run);
    }

    [HttpGet("runs/{runId:guid}/frames/{frameNumber:int}")]
    [ProducesResponseType(typeof(FileResult), 200)]
    [ProducesResponseType(404)]
    public async Task<IActionResult> Frame(
        Guid runId,
        int frameNumber,
        [FromServices] IAutomationRunner runner,
        CancellationToken ct)
    {
        var context = GetAutomationContext();
        var frame = await runner.GetFrameFileAsync(runId, frameNumber, context.CompanyId, ct);
        if (frame is null)
        {
            return NotFound();
        }

        // The file is served from the disk path chosen by the runner, with the content type and
        // download name it supplies.
        return PhysicalFile(frame.FilePath, frame.ContentType, frame.DownloadName);
    }

    [HttpPost("weather")]
    [ProducesResponseType(typeof(Shared.Response.Automations.ResponseAutomationRun), 202)]
    public async Task<IActionResult> StartWeather(
        [FromBody] RequestWeatherAutomation request,
        [FromServices] IAutomationRunner runner,
        CancellationToken ct)
    {
        var context = GetAutomationContext();
        var run = await runner.StartWeatherAsync(request, context, ct);
        // 202 means the run was started rather than finished; the location points at the Run
        // action so the client can poll it by RunId.
        return Accepted($"/api/automations/runs/{run.RunId}", run);
    }

    private AutomationRequestContext GetAutomationContext()
    {
        var companyIdClaim = User.FindFirstValue("company_id");
        // A missing or non-numeric claim, or a value of 0 or below, throws; for example a
        // company_id of "42" yields 42, while "0" or "abc" throws.
        if (!long.TryParse(companyIdClaim, out var companyId) || companyId <= 0)
        {
            throw new InvalidOperationException("Token sem empresa ativa para automacoes.");
        }

        // The standard name-identifier claim is read first and "sub" only as a fallback; a value
        // that is not a GUID leaves UserIdentifier null rather than failing.
        var userIdentifierClaim = User.FindFirstValue(ClaimTypes.NameIdentifier) ?? User.FindFirstValue("sub");
        Guid? userIdentifier = Guid.TryParse(userIdentifierClaim, out var parsedUserIdentifier)
            ? parsedUserIdentifier
            : null;

        return new AutomationRequestContext
        {
            CompanyId = companyId,
            UserIdentifier = userIdentifier,
            UserEmail = User.FindFirstValue(ClaimTypes.Email) ?? User.FindFirstValue("email"),
        };
    }
}
