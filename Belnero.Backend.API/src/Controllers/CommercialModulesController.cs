/*
 * Lists the commercial modules and changes a company's subscription to one of them. It also
 * previews and applies a module checkout. Preview and apply take the same RequestModuleCheckout
 * body and return the same response type, so a client can send one request to preview and then
 * repeat it to apply. Each action passes the request's cancellation token to its use case.
 */
using Belnero.Backend.Application.UseCases.CommercialModules;
using Belnero.Shared.Request.CommercialModules;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Route("api/commercial-modules")]
[ApiController]
[Authorize(Roles = "Administrator,Company Administrator")]
public sealed class CommercialModulesController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(IReadOnlyList<Shared.Response.CommercialModules.ResponseCommercialModule>), 200)]
    public async Task<IActionResult> List([FromServices] IListCommercialModulesUseCase useCase, CancellationToken ct)
    {
        return Ok(await useCase.Execute(ct));
    }

    /// <summary>
    /// The module id comes from the route, constrained to a long, while the subscription details
    /// come from the body.
    /// </summary>
    [HttpPut("{moduleId:long}/subscription")]
    [ProducesResponseType(typeof(Shared.Response.CommercialModules.ResponseCommercialModule), 200)]
    public async Task<IActionResult> UpdateSubscription(
        [FromRoute] long moduleId,
        [FromBody] RequestCompanyModuleSubscription request,
        [FromServices] IUpdateCompanyModuleSubscriptionUseCase useCase,
        CancellationToken ct)
    {
        return Ok(await useCase.Execute(moduleId, request, ct));
    }

    /// <summary>
    /// Preview and apply share the same request and response types; only the use case behind each
    /// route differs.
    /// </summary>
    [HttpPost("checkout/preview")]
    [ProducesResponseType(typeof(Shared.Response.CommercialModules.ResponseModuleCheckout), 200)]
    public async Task<IActionResult> PreviewCheckout(
        [FromBody] RequestModuleCheckout request,
        [FromServices] IPreviewModuleCheckoutUseCase useCase,
        CancellationToken ct)
    {
        return Ok(await useCase.Execute(request, ct));
    }

    [HttpPost("checkout/apply")]
    [ProducesResponseType(typeof(Shared.Response.CommercialModules.ResponseModuleCheckout), 200)]
    public async Task<IActionResult> ApplyCheckout(
        [FromBody] RequestModuleCheckout request,
        [FromServices] IApplyModuleCheckoutUseCase useCase,
        CancellationToken ct)
    {
        return Ok(await useCase.Execute(request, ct));
    }
}
