namespace Belnero.Shared.Response.Fiscal;

public sealed class ResponseSpedFiscalPreview
{
    public DateTime PeriodStart { get; set; }
    public DateTime PeriodEnd { get; set; }
    public int DocumentCount { get; set; }
    public int ItemCount { get; set; }
    public decimal TotalDocumentAmount { get; set; }
    public decimal IcmsDebitAmount { get; set; }
    public decimal IcmsCreditAmount { get; set; }
    public decimal IcmsToPayAmount { get; set; }
    public decimal IcmsCreditToCarryAmount { get; set; }
    public decimal IpiAmount { get; set; }
    public List<string> Warnings { get; set; } = [];
    public List<ResponseSpedFiscalPreviewGroup> Groups { get; set; } = [];
}

public sealed class ResponseSpedFiscalPreviewGroup
{
    public string Cfop { get; set; } = string.Empty;
    public string CstIcms { get; set; } = string.Empty;
    public decimal IcmsRate { get; set; }
    public int DocumentCount { get; set; }
    public int ItemCount { get; set; }
    public decimal OperationAmount { get; set; }
    public decimal IcmsBaseAmount { get; set; }
    public decimal IcmsAmount { get; set; }
    public decimal IpiAmount { get; set; }
}
