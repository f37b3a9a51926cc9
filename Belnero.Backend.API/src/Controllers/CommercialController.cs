/*
 * Saves and reads CRM data: customers, contacts, opportunities and service orders, plus a board
 * view read in one call. Every save uses POST as an upsert, and the status code is chosen from the
 * request's Id. An Id of 0 or below answers 201, and a positive Id answers 200. Access needs one
 * of three roles and a subscription to the COMMERCIAL_CRM_SERVICE_ORDERS module.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.Commercial;
using Belnero.Shared.Request.Commercial;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Route("api/commercial")]
[ApiController]
[Authorize(Roles = "Administrator,Company Administrator,Commercial Manager")]
// Whole commercial CRM/service-orders family is gated behind the COMMERCIAL_CRM_SERVICE_ORDERS
// commercial module.
[RequireCommercialModule("COMMERCIAL_CRM_SERVICE_ORDERS")]
public sealed class CommercialController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(Shared.Response.Commercial.ResponseCommercialBoard), 200)]
    public async Task<IActionResult> Board([FromServices] IListCommercialBoardUseCase board)
    {
        // The board takes no paging or filter input, so all of its content comes back in one
        // response.
        return Ok(await board.Execute());
    }

    [HttpPost("customers")]
    [ProducesResponseType(typeof(Shared.Response.Commercial.ResponseCommercialCustomer), 201)]
    public async Task<IActionResult> SaveCustomer(
        [FromBody] RequestCommercialCustomer request,
        [FromServices] ISaveCommercialCustomerUseCase save)
    {
        var result = await save.Execute(request);
        // The status follows the incoming Id, not the saved result: Id 0 gives 201 with an empty
        // location, while Id 15 gives 200.
        return request.Id <= 0 ? Created("", result) : Ok(result);
    }

    [HttpPost("contacts")]
    [ProducesResponseType(typeof(Shared.Response.Commercial.ResponseCommercialContact), 201)]
    public async Task<IActionResult> SaveContact(
        [FromBody] RequestCommercialContact request,
        [FromServices] ISaveCommercialContactUseCase save)
    {
        var result = await save.Execute(request);
        // Same upsert rule as customers: an Id of 0 or below means a new contact.
        return request.Id <= 0 ? Created("", result) : Ok(result);
    }

    [HttpPost("opportunities")]
    [ProducesResponseType(typeof(Shared.Response.Commercial.ResponseCommercialOpportunity), 201)]
    public async Task<IActionResult> SaveOpportunity(
        [FromBody] RequestCommercialOpportunity request,
        [FromServices] ISaveCommercialOpportunityUseCase save)
    {
        var result = await save.Execute(request);
        // Same rule for opportunities; the result is returned in the body in both cases.
        return request.Id <= 0 ? Created("", result) : Ok(result);
    }

    [HttpPost("service-orders")]
    [ProducesResponseType(typeof(Shared.Response.Commercial.ResponseCommercialServiceOrder), 201)]
    public async Task<IActionResult> SaveServiceOrder(
        [FromBody] RequestCommercialServiceOrder request,
        [FromServices] ISaveCommercialServiceOrderUseCase save)
    {
        var result = await save.Execute(request);
        // Same rule for service orders, so a client must send a positive Id to have the save
        // treated as an update.
        return request.Id <= 0 ? Created("", result) : Ok(result);
    }
}
