/*
 * Stores one generated SPED fiscal file for a company and period, produced under a fiscal
 * integration profile. It keeps the period bounds and key, layout and guide versions, file name
 * and full text, counts and totals, and validation, download and error results.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class SpedFiscalBatch : BaseEntity
{
    public long CompanyId { get; set; }
    public Company Company { get; set; } = null!;

    public long FiscalIntegrationProfileId { get; set; }
    public FiscalIntegrationProfile FiscalIntegrationProfile { get; set; } = null!;

    /// <summary>
    /// The period runs from PeriodStart to PeriodEnd; PeriodKey is a separate string set by the
    /// caller.
    /// </summary>
    public DateTime PeriodStart { get; set; }
    public DateTime PeriodEnd { get; set; }
    public string PeriodKey { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to 020 as a string, so leading zeros are kept.
    /// </summary>
    public string LayoutVersion { get; set; } = "020";
    public string GuideVersion { get; set; } = "3.2.2";
    public string FilePurpose { get; set; } = "Original";
    public string Status { get; set; } = "Generated";
    public string FileName { get; set; } = string.Empty;
    /// <summary>
    /// The whole generated file text is held in this row.
    /// </summary>
    public string FileContent { get; set; } = string.Empty;
    /// <summary>
    /// Set to the UTC time of construction, so an instance built early and saved later carries the
    /// earlier time.
    /// </summary>
    public DateTime GeneratedAt { get; set; } = DateTime.UtcNow;
    /// <summary>
    /// Document and record counts plus the amount, ICMS and IPI totals for the file.
    /// </summary>
    public int DocumentCount { get; set; }
    public int RecordCount { get; set; }
    public decimal TotalDocumentAmount { get; set; }
    public decimal IcmsAmount { get; set; }
    public decimal IpiAmount { get; set; }
    public string ValidationStatus { get; set; } = null!;
    public string ValidationMessage { get; set; } = null!;
    /// <summary>
    /// Stays null until set.
    /// </summary>
    public DateTime? DownloadedAt { get; set; }
    public string ErrorMessage { get; set; } = null!;
    public string Notes { get; set; } = null!;
}
