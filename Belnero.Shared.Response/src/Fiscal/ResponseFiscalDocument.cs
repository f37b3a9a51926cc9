namespace Belnero.Shared.Response.Fiscal;

public sealed class ResponseFiscalDocument
{
    public long Id { get; set; }
    public long? FiscalIntegrationProfileId { get; set; }
    public string DocumentKind { get; set; } = string.Empty;
    public string Direction { get; set; } = string.Empty;
    public string OperationType { get; set; } = string.Empty;
    public string SourceType { get; set; } = string.Empty;
    public long? SourceId { get; set; }
    public long? FinancialReceivableId { get; set; }
    public long? FinancialPayableId { get; set; }
    public string PartyName { get; set; } = string.Empty;
    public string? PartyDocument { get; set; }
    public string? PartyEmail { get; set; }
    public string Description { get; set; } = string.Empty;
    public decimal TotalAmount { get; set; }
    public string Currency { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string? FiscalStatusCode { get; set; }
    public string? FiscalStatusMessage { get; set; }
    public string? AccessKey { get; set; }
    public string? ProtocolNumber { get; set; }
    public string? DocumentNumber { get; set; }
    public string? Series { get; set; }
    public string? FiscalDocumentModel { get; set; }
    public string? Cfop { get; set; }
    public string? CstIcms { get; set; }
    public decimal IcmsRate { get; set; }
    public decimal IcmsBaseAmount { get; set; }
    public decimal IcmsAmount { get; set; }
    public decimal IpiBaseAmount { get; set; }
    public decimal IpiAmount { get; set; }
    public string? SpedFiscalDocumentStatusCode { get; set; }
    public DateTime IssueDate { get; set; }
    public DateTime? AuthorizedAt { get; set; }
    public DateTime? CanceledAt { get; set; }
    public string? XmlStorageKey { get; set; }
    public string? DanfeStorageKey { get; set; }
    public string? ExternalId { get; set; }
    public string? ErrorMessage { get; set; }
    public string? Notes { get; set; }
    public List<ResponseFiscalDocumentItem> Items { get; set; } = [];
}
