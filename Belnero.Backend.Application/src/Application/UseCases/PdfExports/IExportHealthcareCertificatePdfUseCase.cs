/*
 * Declares an asynchronous contract that takes an encounter id and yields a PdfExportResult.
 */
namespace Belnero.Backend.Application.UseCases.PdfExports;

public interface IExportHealthcareCertificatePdfUseCase
{
    Task<PdfExportResult> Execute(long encounterId);
}
