/*
 * Exposes the onboarding HR endpoints: one GET returns the whole board, and a set of POST routes
 * each pass a request body to their own injected use case and return what it produces. Every save
 * route follows the same upsert convention, answering 201 when the request Id is zero or negative
 * and 200 otherwise, so one route serves both create and update. Role and module checks sit on the
 * class and apply to every action before any use case runs.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.HumanResources.Onboarding;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// Roles listed in one Authorize attribute are alternatives: a caller in any one of the three
/// listed roles passes, and the module requirement is checked as well.
/// </summary>
[Route("api/hr/onboarding")]
[ApiController]
[Authorize(Roles = "Administrator,Company Administrator,Onboarding Manager")]
[RequireCommercialModule("ONBOARDING")]
public sealed class OnboardingController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(ResponseOnboardingBoard), StatusCodes.Status200OK)]
    public async Task<IActionResult> Board([FromServices] IListOnboardingBoardUseCase board)
    {
        // Takes no parameters, so what the board contains is decided entirely inside the use case.
        ResponseOnboardingBoard result = await board.Execute();
        return Ok(result);
    }

    [HttpPost("plans")]
    [ProducesResponseType(typeof(ResponseOnboardingPlan), StatusCodes.Status201Created)]
    public async Task<IActionResult> SavePlan([FromBody] RequestOnboardingPlan request, [FromServices] ISaveOnboardingPlanUseCase save)
    {
        ResponseOnboardingPlan result = await save.Execute(request);
        // Chooses the status from request.Id as read after the save: Id 0 (or -3) gives 201
        // Created, Id 42 gives 200 OK, and both carry the use case result.
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("checklist")]
    [ProducesResponseType(typeof(ResponseOnboardingChecklistItem), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveChecklist([FromBody] RequestOnboardingChecklistItem request, [FromServices] ISaveOnboardingChecklistItemUseCase save)
    {
        ResponseOnboardingChecklistItem result = await save.Execute(request);
        // Same create-or-update status rule as SavePlan.
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("documents")]
    [ProducesResponseType(typeof(ResponseOnboardingDocumentRequest), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveDocument([FromBody] RequestOnboardingDocumentRequest request, [FromServices] ISaveOnboardingDocumentRequestUseCase save)
    {
        ResponseOnboardingDocumentRequest result = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("tasks")]
    [ProducesResponseType(typeof(ResponseOnboardingTask), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveTask([FromBody] RequestOnboardingTask request, [FromServices] ISaveOnboardingTaskUseCase save)
    {
        ResponseOnboardingTask result = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("policies")]
    [ProducesResponseType(typeof(ResponseOnboardingPolicyAcceptance), StatusCodes.Status201Created)]
    public async Task<IActionResult> SavePolicy([FromBody] RequestOnboardingPolicyAcceptance request, [FromServices] ISaveOnboardingPolicyAcceptanceUseCase save)
    {
        ResponseOnboardingPolicyAcceptance result = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("journey")]
    [ProducesResponseType(typeof(ResponseOnboardingJourneyStep), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveJourney([FromBody] RequestOnboardingJourneyStep request, [FromServices] ISaveOnboardingJourneyStepUseCase save)
    {
        ResponseOnboardingJourneyStep result = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("invite")]
    [ProducesResponseType(typeof(ResponseOnboardingPlan), StatusCodes.Status200OK)]
    public async Task<IActionResult> SendInvite([FromBody] RequestSendOnboardingInvite request, [FromServices] ISendOnboardingInviteUseCase send)
    {
        // Unlike the save routes, this always answers 200 with the resulting plan.
        ResponseOnboardingPlan result = await send.Execute(request);
        return Ok(result);
    }
}
