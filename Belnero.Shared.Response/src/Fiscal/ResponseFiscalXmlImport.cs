namespace Belnero.Shared.Response.Fiscal;

public sealed class ResponseFiscalXmlImport
{
    public ResponseFiscalDocument Document { get; set; } = new();
    public int ImportedItems { get; set; }
    public bool WasUpdated { get; set; }
    public string Message { get; set; } = string.Empty;
    public List<string> Warnings { get; set; } = [];
}
