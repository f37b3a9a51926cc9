/*
 * Pairs a PDF file name with its bytes, with non-null defaults.
 */
namespace Belnero.Backend.Application.UseCases.PdfExports;

public sealed class PdfExportResult
{
    public string FileName { get; set; } = "document.pdf";
    public byte[] Content { get; set; } = Array.Empty<byte>();
}
