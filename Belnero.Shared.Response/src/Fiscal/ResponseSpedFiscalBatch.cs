namespace Belnero.Shared.Response.Fiscal;

public sealed class ResponseSpedFiscalBatch
{
    public long Id { get; set; }
    public long FiscalIntegrationProfileId { get; set; }
    public string PeriodKey { get; set; } = string.Empty;
    public DateTime PeriodStart { get; set; }
    public DateTime PeriodEnd { get; set; }
    public string LayoutVersion { get; set; } = string.Empty;
    public string GuideVersion { get; set; } = string.Empty;
    public string FilePurpose { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public int DocumentCount { get; set; }
    public int RecordCount { get; set; }
    public decimal TotalDocumentAmount { get; set; }
    public decimal IcmsAmount { get; set; }
    public decimal IpiAmount { get; set; }
    public string FileName { get; set; } = string.Empty;
    public string? ValidationStatus { get; set; }
    public string? ValidationMessage { get; set; }
    public DateTime GeneratedAt { get; set; }
    public DateTime? DownloadedAt { get; set; }
    public string? ErrorMessage { get; set; }
    public string? Notes { get; set; }
}
