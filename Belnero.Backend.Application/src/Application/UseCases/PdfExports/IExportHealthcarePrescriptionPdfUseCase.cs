/*
 * Declares an asynchronous contract that takes an encounter id and yields a PdfExportResult.
 */
namespace Belnero.Backend.Application.UseCases.PdfExports;

public interface IExportHealthcarePrescriptionPdfUseCase
{
    Task<PdfExportResult> Execute(long encounterId);
}
