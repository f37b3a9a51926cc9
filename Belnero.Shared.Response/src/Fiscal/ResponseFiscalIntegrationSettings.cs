namespace Belnero.Shared.Response.Fiscal;

public sealed class ResponseFiscalIntegrationSettings
{
    public string Environment { get; set; } = string.Empty;
    public string DefaultProvider { get; set; } = string.Empty;
}
