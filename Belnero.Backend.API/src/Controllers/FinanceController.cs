/*
 * Exposes finance endpoints for the board, service items, receivables, payables and payment
 * registration, each handled by a use case injected per action. The class-level role and module
 * checks apply to every action, so none of them is open to other signed-in users. Each save action
 * uses the incoming Id to decide between 201 for a new record and 200 for an update. Unlike the
 * DevOps controller, no cancellation token is passed to the use cases.
 */
using System.Threading.Tasks;
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.Finance;
using Belnero.Shared.Request.Finance;
using Belnero.Shared.Response.Finance;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Route("api/finance")]
[ApiController]
[Authorize(Roles = "Administrator,Company Administrator,Finance Manager")]
[RequireCommercialModule(new[] { "FINANCE_CORE" })]
public sealed class FinanceController : ControllerBase
{
    // Returns the board produced by the use case without any input.
    [HttpGet]
    [ProducesResponseType(typeof(ResponseFinanceBoard), StatusCodes.Status200OK)]
    public async Task<IActionResult> Board([FromServices] IListFinanceBoardUseCase board)
        => Ok(await board.Execute());

    [HttpPost("service-items")]
    [ProducesResponseType(typeof(ResponseFinancialServiceItem), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveServiceItem(
        [FromBody] RequestFinancialServiceItem request,
        [FromServices] ISaveFinancialServiceItemUseCase save)
    {
        // The status is chosen from the request's Id, not from the response. An Id of 0 or a
        // negative Id counts as a new item and gets 201; an Id of 7 gets 200.
        var response = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }

    [HttpPost("receivables")]
    [ProducesResponseType(typeof(ResponseFinancialReceivable), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveReceivable(
        [FromBody] RequestFinancialReceivable request,
        [FromServices] ISaveFinancialReceivableUseCase save)
    {
        var response = await save.Execute(request);
        // Follows the same rule as service items: Id <= 0 answers 201, and any positive Id answers
        // 200.
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }

    // Always answers 200 with the receivable returned by the use case, because a payment changes
    // an existing receivable.
    [HttpPost("payments")]
    [ProducesResponseType(typeof(ResponseFinancialReceivable), StatusCodes.Status200OK)]
    public async Task<IActionResult> RegisterPayment(
        [FromBody] RequestFinancialPayment request,
        [FromServices] IRegisterFinancialPaymentUseCase save)
        => Ok(await save.Execute(request));

    [HttpPost("payables")]
    [ProducesResponseType(typeof(ResponseFinancialPayable), StatusCodes.Status201Created)]
    public async Task<IActionResult> SavePayable(
        [FromBody] RequestFinancialPayable request,
        [FromServices] ISaveFinancialPayableUseCase save)
    {
        var response = await save.Execute(request);
        // Uses the same Id rule as receivables. For example, Id -1 answers 201 and Id 12 answers
        // 200.
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }

    // Always answers 200, mirroring RegisterPayment for receivables.
    [HttpPost("payables/payments")]
    [ProducesResponseType(typeof(ResponseFinancialPayable), StatusCodes.Status200OK)]
    public async Task<IActionResult> RegisterPayablePayment(
        [FromBody] RequestFinancialPayablePayment request,
        [FromServices] IRegisterFinancialPayablePaymentUseCase save)
        => Ok(await save.Execute(request));
}
