/*
 * Holds one fiscal document for a company, defaulting to an outbound service NFSe in "Draft"
 * status and in BRL. It can optionally reference the integration profile and the source it came
 * from, and it owns a list of FiscalDocumentItem rows. Identifier, status, tax and timestamp
 * fields default to null or zero.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class FiscalDocument : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public long? FiscalIntegrationProfileId { get; set; }
    public FiscalIntegrationProfile? FiscalIntegrationProfile { get; set; }
    public long? SourceId { get; set; }
    /// <summary>
    /// Receivable and payable links are two nullable ids with no navigation properties here, so a
    /// document may reference either, both or neither.
    /// </summary>
    public long? FinancialReceivableId { get; set; }
    public long? FinancialPayableId { get; set; }
    public string DocumentKind { get; set; } = "NFSe";
    public string Direction { get; set; } = "Outbound";
    public string OperationType { get; set; } = "Service";
    public string SourceType { get; set; } = "Manual";
    public string PartyName { get; set; } = string.Empty;
    public string? PartyDocument { get; set; }
    public string? PartyEmail { get; set; }
    public string Description { get; set; } = string.Empty;
    public decimal TotalAmount { get; set; }
    public string Currency { get; set; } = "BRL";
    public string Status { get; set; } = "Draft";
    public DateTime IssueDate { get; set; } = DateTime.UtcNow;
    public string? FiscalStatusCode { get; set; }
    public string? FiscalStatusMessage { get; set; }
    public string? AccessKey { get; set; }
    public string? ProtocolNumber { get; set; }
    public string? DocumentNumber { get; set; }
    public string? Series { get; set; }
    public string? FiscalDocumentModel { get; set; }
    public string? Cfop { get; set; }
    public string? CstIcms { get; set; }
    /// <summary>
    /// Rates, bases and amounts are independent decimals defaulting to zero, and this class
    /// performs no calculation between them.
    /// </summary>
    public decimal IcmsRate { get; set; }
    public decimal IcmsBaseAmount { get; set; }
    public decimal IcmsAmount { get; set; }
    public decimal IpiBaseAmount { get; set; }
    public decimal IpiAmount { get; set; }
    public string? SpedFiscalDocumentStatusCode { get; set; }
    /// <summary>
    /// AuthorizedAt and CanceledAt stay null on a new document, and Status is a separate string
    /// that is not derived from them.
    /// </summary>
    public DateTime? AuthorizedAt { get; set; }
    public DateTime? CanceledAt { get; set; }
    public string? XmlStorageKey { get; set; }
    public string? DanfeStorageKey { get; set; }
    public string? ExternalId { get; set; }
    public string? ErrorMessage { get; set; }
    public string? Notes { get; set; }
    /// <summary>
    /// Items starts as an empty List, whereas the collections on the other entities are typed as
    /// IList.
    /// </summary>
    public List<FiscalDocumentItem> Items { get; set; } = new();
}
