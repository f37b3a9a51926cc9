/*
 * Serves the workshop pricing and quotes area: a board read, saves for cost settings, price
 * tables, customers, vehicles, mechanics and services, a bulk service import, and quote saving and
 * status changes. Each action hands its request to an injected use case and chooses only the
 * status code. Two anonymous actions let someone holding a quote's GUID token view that quote and
 * submit a decision on it.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.Workshop;
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[ApiController]
[Route("api/workshop")]
[Authorize(Roles = "Administrator,Company Administrator,Workshop Manager,Workshop Service Advisor,Workshop Auditor")]
[RequireCommercialModule("WORKSHOP_PRICING_QUOTES")]
public sealed class WorkshopController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(ResponseWorkshopBoard), StatusCodes.Status200OK)]
    public async Task<IActionResult> Board([FromServices] IListWorkshopBoardUseCase useCase)
        => Ok(await useCase.Execute());

    [HttpPost("cost-settings")]
    [Authorize(Roles = "Administrator,Company Administrator,Workshop Manager")]
    public async Task<IActionResult> SaveSettings(
        [FromBody] RequestWorkshopCostSettings request,
        [FromServices] ISaveWorkshopCostSettingsUseCase useCase)
        => Ok(await useCase.Execute(request));

    [HttpPost("price-tables")]
    [Authorize(Roles = "Administrator,Company Administrator,Workshop Manager")]
    public async Task<IActionResult> SavePriceTable(
        [FromBody] RequestWorkshopPriceTable request,
        [FromServices] ISaveWorkshopPriceTableUseCase useCase)
    {
        // Id 0 or below is treated as a new record and answered with 201 Created and an empty
        // Location, while a positive Id returns 200. The use case runs once on either path.
        if (request.Id <= 0)
        {
            var response = await useCase.Execute(request);
            return Created(string.Empty, response);
        }

        return Ok(await useCase.Execute(request));
    }

    [HttpPost("customers")]
    [Authorize(Roles = "Administrator,Company Administrator,Workshop Manager,Workshop Service Advisor")]
    public async Task<IActionResult> SaveCustomer(
        [FromBody] RequestWorkshopCustomer request,
        [FromServices] ISaveWorkshopCustomerUseCase useCase)
    {
        if (request.Id <= 0)
        {
            var response = await useCase.Execute(request);
            return Created(string.Empty, response);
        }

        return Ok(await useCase.Execute(request));
    }

    [HttpPost("vehicles")]
    [Authorize(Roles = "Administrator,Company Administrator,Workshop Manager,Workshop Service Advisor")]
    public async Task<IActionResult> SaveVehicle(
        [FromBody] RequestWorkshopVehicle request,
        [FromServices] ISaveWorkshopVehicleUseCase useCase)
    {
        if (request.Id <= 0)
        {
            var response = await useCase.Execute(request);
            return Created(string.Empty, response);
        }

        return Ok(await useCase.Execute(request));
    }

    [HttpPost("mechanics")]
    [Authorize(Roles = "Administrator,Company Administrator,Workshop Manager")]
    public async Task<IActionResult> SaveMechanic(
        [FromBody] RequestWorkshopMechanic request,
        [FromServices] ISaveWorkshopMechanicUseCase useCase)
    {
        if (request.Id <= 0)
        {
            var response = await useCase.Execute(request);
            return Created(string.Empty, response);
        }

        return Ok(await useCase.Execute(request));
    }

    [HttpPost("services")]
    [Authorize(Roles = "Administrator,Company Administrator,Workshop Manager")]
    public async Task<IActionResult> SaveService(
        [FromBody] RequestWorkshopService request,
        [FromServices] ISaveWorkshopServiceUseCase useCase)
    {
        if (request.Id <= 0)
        {
            var response = await useCase.Execute(request);
            return Created(string.Empty, response);
        }

        return Ok(await useCase.Execute(request));
    }

    [HttpPost("services/import")]
    [Authorize(Roles = "Administrator,Company Administrator,Workshop Manager")]
    public async Task<IActionResult> ImportServices(
        [FromBody] RequestWorkshopServiceImport request,
        [FromServices] IImportWorkshopServicesUseCase useCase)
        => Ok(await useCase.Execute(request));

    [HttpPost("quotes")]
    [Authorize(Roles = "Administrator,Company Administrator,Workshop Manager,Workshop Service Advisor")]
    public async Task<IActionResult> SaveQuote(
        [FromBody] RequestWorkshopQuote request,
        [FromServices] ISaveWorkshopQuoteUseCase useCase)
    {
        if (request.Id <= 0)
        {
            var response = await useCase.Execute(request);
            return Created(string.Empty, response);
        }

        return Ok(await useCase.Execute(request));
    }

    [HttpPost("quotes/status")]
    [Authorize(Roles = "Administrator,Company Administrator,Workshop Manager,Workshop Service Advisor")]
    public async Task<IActionResult> UpdateQuoteStatus(
        [FromBody] RequestWorkshopQuoteStatus request,
        [FromServices] IUpdateWorkshopQuoteStatusUseCase useCase)
        => Ok(await useCase.Execute(request));

    /// <summary>
    /// [AllowAnonymous] skips both the class and action role checks, so anyone with the quote's
    /// GUID can read it without signing in. The :guid constraint keeps a segment that is not a GUID
    /// from routing here.
    /// </summary>
    [AllowAnonymous]
    [HttpGet("public/{token:guid}")]
    public async Task<IActionResult> PublicQuote(
        Guid token,
        [FromServices] IGetPublicWorkshopQuoteUseCase useCase)
        => Ok(await useCase.Execute(token));

    [AllowAnonymous]
    [HttpPost("public/{token:guid}/decision")]
    public async Task<IActionResult> DecidePublicQuote(
        Guid token,
        [FromBody] RequestWorkshopQuoteDecision request,
        [FromServices] IDecidePublicWorkshopQuoteUseCase useCase)
        => Ok(await useCase.Execute((token, request)));
}
