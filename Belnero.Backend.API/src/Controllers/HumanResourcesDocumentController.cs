/*
 * Lists and saves employee documents under api/hr/documents. The two actions share no state, and
 * each takes its use case from the container per request.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.HumanResources.Documents;
using Belnero.Shared.Request.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Authorize(Roles = "Administrator,Company Administrator,People Manager")]
[ApiController]
[RequireCommercialModule("HR_CORE")]
[Route("api/hr/documents")]
public sealed class HumanResourcesDocumentController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(IList<Shared.Response.User.ResponseEmployeeDocument>), StatusCodes.Status200OK)]
    public async Task<IActionResult> List([FromServices] IListEmployeeDocumentsUseCase listDocuments)
    {
        var response = await listDocuments.Execute();
        return Ok(response);
    }

    [HttpPost]
    [ProducesResponseType(typeof(Shared.Response.User.ResponseEmployeeDocument), StatusCodes.Status201Created)]
    public async Task<IActionResult> Save([FromBody] RequestEmployeeDocument request, [FromServices] ISaveEmployeeDocumentUseCase saveDocument)
    {
        var response = await saveDocument.Execute(request);
        // A request Id of zero or below is treated as new and gives 201. A positive Id is an
        // update and gives 200.
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }
}
