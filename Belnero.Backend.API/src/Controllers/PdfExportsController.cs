/*
 * Returns generated PDF documents: each GET takes a numeric id from the route, hands it to its own
 * export use case, and returns the content it produces as a file download named by that use case.
 * All four routes share the class-level access rules: any of the eleven listed roles plus the
 * PDF_EXPORTS module requirement.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.PdfExports;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Route("api/pdf-exports")]
[ApiController]
[Authorize(Roles = "Administrator,Company Administrator,People Manager,Payroll Manager,Healthcare Manager,Finance Manager,Fiscal Manager,Accounting Manager,Commercial Manager,Workshop Manager,Workshop Service Advisor")]
[RequireCommercialModule("PDF_EXPORTS")]
public sealed class PdfExportsController : ControllerBase
{
    /// <summary>
    /// The :long constraint means a segment such as abc does not match this route, so the action
    /// only runs with a parsed 64-bit id.
    /// </summary>
    [HttpGet("payroll/{payrollId:long}/payslip")]
    [ProducesResponseType(typeof(FileContentResult), StatusCodes.Status200OK)]
    public async Task<IActionResult> PayrollPayslip(long payrollId, [FromServices] IExportPayrollPayslipPdfUseCase export)
    {
        PdfExportResult result = await export.Execute(payrollId);
        // Passing a download name makes the response an attachment carrying FileName, with the
        // content type fixed to application/pdf.
        return File(result.Content, "application/pdf", result.FileName);
    }

    [HttpGet("healthcare/encounters/{encounterId:long}/record")]
    [ProducesResponseType(typeof(FileContentResult), StatusCodes.Status200OK)]
    public async Task<IActionResult> HealthcareEncounter(long encounterId, [FromServices] IExportHealthcareEncounterPdfUseCase export)
    {
        PdfExportResult result = await export.Execute(encounterId);
        return File(result.Content, "application/pdf", result.FileName);
    }

    /// <summary>
    /// The three healthcare routes take the same encounter id and differ only in which export use
    /// case builds the document.
    /// </summary>
    [HttpGet("healthcare/encounters/{encounterId:long}/prescription")]
    [ProducesResponseType(typeof(FileContentResult), StatusCodes.Status200OK)]
    public async Task<IActionResult> HealthcarePrescription(long encounterId, [FromServices] IExportHealthcarePrescriptionPdfUseCase export)
    {
        PdfExportResult result = await export.Execute(encounterId);
        return File(result.Content, "application/pdf", result.FileName);
    }

    [HttpGet("healthcare/encounters/{encounterId:long}/certificate")]
    [ProducesResponseType(typeof(FileContentResult), StatusCodes.Status200OK)]
    public async Task<IActionResult> HealthcareCertificate(long encounterId, [FromServices] IExportHealthcareCertificatePdfUseCase export)
    {
        PdfExportResult result = await export.Execute(encounterId);
        return File(result.Content, "application/pdf", result.FileName);
    }
}
