/*
 * Fiscal batch request for a profile and period. Drafts are excluded by default, and FilePurpose
 * defaults to "Original".
 */
namespace Belnero.Shared.Request.Fiscal;

public sealed class RequestGenerateSpedFiscalBatch
{
    public long FiscalIntegrationProfileId { get; set; }
    public DateTime PeriodStart { get; set; }
    public DateTime PeriodEnd { get; set; }
    public bool IncludeDraftDocuments { get; set; }
    public string? LayoutVersion { get; set; }
    public string? FilePurpose { get; set; } = "Original";
}
