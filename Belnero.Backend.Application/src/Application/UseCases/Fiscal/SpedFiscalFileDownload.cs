/*
 * Carries SPED Fiscal output: a downloadable file with plain-text UTF-8 defaults, and an internal
 * result holding text with counts and totals.
 */
namespace Belnero.Backend.Application.UseCases.Fiscal;

public sealed class SpedFiscalFileDownload
{
    public string FileName { get; set; } = "sped-fiscal.txt";
    public string ContentType { get; set; } = "text/plain; charset=utf-8";
    public byte[] Content { get; set; } = Array.Empty<byte>();
}

/// <summary>
/// Holds the generated text with its record and document counts and summed amounts.
/// </summary>
internal sealed class SpedFiscalFileResult
{
    public string Content { get; init; } = string.Empty;
    public int RecordCount { get; init; }
    public int DocumentCount { get; init; }
    public decimal TotalDocumentAmount { get; init; }
    public decimal IcmsAmount { get; init; }
    public decimal IpiAmount { get; init; }
}
