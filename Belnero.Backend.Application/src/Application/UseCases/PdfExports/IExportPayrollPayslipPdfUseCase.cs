/*
 * Declares an asynchronous contract that takes a payroll id and yields a PdfExportResult.
 */
namespace Belnero.Backend.Application.UseCases.PdfExports;

public interface IExportPayrollPayslipPdfUseCase
{
    Task<PdfExportResult> Execute(long payrollId);
}
