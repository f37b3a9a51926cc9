namespace Belnero.Shared.Response.Fiscal;

public sealed class ResponseFiscalBoard
{
    public ResponseFiscalIntegrationSettings Settings { get; set; } = new();
    public List<ResponseFiscalIntegrationProfile> Profiles { get; set; } = [];
    public List<ResponseFiscalDocument> Documents { get; set; } = [];
    public List<ResponseAccountingLedgerEntry> LedgerEntries { get; set; } = [];
    public List<ResponseSpedFiscalBatch> SpedFiscalBatches { get; set; } = [];
}
