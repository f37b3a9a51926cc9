/*
 * Configuration options for fiscal integration, with the initializers as the values used when
 * configuration does not set a key. Sped.LayoutVersion is the fallback when a SPED request gives
 * none, and GuideVersion is copied onto each generated batch.
 */
namespace Belnero.Backend.Application.UseCases.Fiscal;

public sealed class FiscalIntegrationOptions
{
    public string Environment { get; set; } = "Homologation";
    public string DefaultProvider { get; set; } = "NfseNacional";
    public FiscalSpedOptions Sped { get; set; } = new();
}

public sealed class FiscalSpedOptions
{
    public string LayoutVersion { get; set; } = "020";
    public string GuideVersion { get; set; } = "3.2.2";
    public string Profile { get; set; } = "B";
    public string ActivityIndicator { get; set; } = "1";
}
