/*
 * Serves the fiscal module under api/fiscal: a board read, saves for integration profiles,
 * documents and ledger entries, an XML upload, a document status change, and SPED Fiscal preview,
 * generation and download. Each action gets its own use case from the service container through
 * [FromServices], awaits Execute and only maps the result to an HTTP status. The controller keeps
 * no state between calls.
 */
using Belnero.Backend.API.Extensions;
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.Fiscal;
using Belnero.Shared.Request.Fiscal;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// Roles in one comma-separated string are alternatives, so a caller in any one of the four roles
/// passes this check. The three module codes go to RequireCommercialModule exactly as listed.
/// </summary>
[Authorize(Roles = "Administrator,Company Administrator,Fiscal Manager,Accounting Manager")]
[ApiController]
[RequireCommercialModule("FISCAL_DOCUMENTS", "ACCOUNTING_CORE", "SPED_FISCAL_EFD_ICMS_IPI")]
[Route("api/fiscal")]
public sealed class FiscalController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(Shared.Response.Fiscal.ResponseFiscalBoard), StatusCodes.Status200OK)]
    public async Task<IActionResult> Board([FromServices] IListFiscalBoardUseCase board)
    {
        var response = await board.Execute();
        return Ok(response);
    }

    [HttpPost("profiles")]
    [ProducesResponseType(typeof(Shared.Response.Fiscal.ResponseFiscalIntegrationProfile), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveProfile([FromBody] RequestFiscalIntegrationProfile request, [FromServices] ISaveFiscalIntegrationProfileUseCase save)
    {
        var response = await save.Execute(request);
        // An Id of zero or below marks a new record and gives 201 with the body, as with Id 0. A
        // positive Id such as 42 gives 200. The test reads the incoming request, not the saved
        // result.
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }

    [HttpPost("documents")]
    [ProducesResponseType(typeof(Shared.Response.Fiscal.ResponseFiscalDocument), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveDocument([FromBody] RequestFiscalDocument request, [FromServices] ISaveFiscalDocumentUseCase save)
    {
        var response = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }

    [Consumes("multipart/form-data")]
    [HttpPost("documents/import-xml")]
    [ProducesResponseType(typeof(Shared.Response.Fiscal.ResponseFiscalXmlImport), StatusCodes.Status201Created)]
    public async Task<IActionResult> ImportXml(
        [FromForm] long fiscalIntegrationProfileId,
        [FromForm] IFormFile xmlFile,
        [FromServices] IImportFiscalXmlUseCase import)
    {
        // The two multipart form fields are copied into the request object. ToRequestFile converts
        // the uploaded IFormFile before the use case receives it.
        var response = await import.Execute(new RequestImportFiscalXml
        {
            FiscalIntegrationProfileId = fiscalIntegrationProfileId,
            XmlFile = xmlFile.ToRequestFile()
        });

        return Created(string.Empty, response);
    }

    [HttpPost("documents/status")]
    [ProducesResponseType(typeof(Shared.Response.Fiscal.ResponseFiscalDocument), StatusCodes.Status200OK)]
    public async Task<IActionResult> UpdateDocumentStatus([FromBody] RequestFiscalDocumentStatus request, [FromServices] IUpdateFiscalDocumentStatusUseCase save)
    {
        // Every successful call answers 200, because this action does not look at any request Id.
        var response = await save.Execute(request);
        return Ok(response);
    }

    [HttpPost("ledger-entries")]
    [ProducesResponseType(typeof(Shared.Response.Fiscal.ResponseAccountingLedgerEntry), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveLedgerEntry([FromBody] RequestAccountingLedgerEntry request, [FromServices] ISaveAccountingLedgerEntryUseCase save)
    {
        var response = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, response) : Ok(response);
    }

    [HttpPost("sped-fiscal/preview")]
    [ProducesResponseType(typeof(Shared.Response.Fiscal.ResponseSpedFiscalPreview), StatusCodes.Status200OK)]
    public async Task<IActionResult> PreviewSpedFiscal(
        [FromBody] RequestGenerateSpedFiscalBatch request,
        [FromServices] IPreviewSpedFiscalUseCase preview)
    {
        // Preview accepts the same request type as batch generation below, but it answers 200
        // instead of 201.
        var response = await preview.Execute(request);
        return Ok(response);
    }

    [HttpPost("sped-fiscal/batches")]
    [ProducesResponseType(typeof(Shared.Response.Fiscal.ResponseSpedFiscalBatch), StatusCodes.Status201Created)]
    public async Task<IActionResult> GenerateSpedFiscalBatch(
        [FromBody] RequestGenerateSpedFiscalBatch request,
        [FromServices] IGenerateSpedFiscalBatchUseCase generate)
    {
        var response = await generate.Execute(request);
        return Created(string.Empty, response);
    }

    [HttpGet("sped-fiscal/batches/{batchId:long}/download")]
    [ProducesResponseType(typeof(FileContentResult), StatusCodes.Status200OK)]
    public async Task<IActionResult> DownloadSpedFiscalBatch(
        long batchId,
        [FromServices] IDownloadSpedFiscalBatchUseCase download)
    {
        // A batchId that is not a long never matches the route constraint, so this line is not
        // reached. File sends the content with its content type and file name as a download.
        var response = await download.Execute(batchId);
        return File(response.Content, response.ContentType, response.FileName);
    }
}
