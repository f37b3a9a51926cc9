namespace Belnero.Shared.Response.Fiscal;

public sealed class ResponseFiscalIntegrationProfile
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string DocumentType { get; set; } = string.Empty;
    public string Provider { get; set; } = string.Empty;
    public string Environment { get; set; } = string.Empty;
    public string? Uf { get; set; }
    public string? MunicipalityCode { get; set; }
    public string IssuerTaxId { get; set; } = string.Empty;
    public string? StateRegistration { get; set; }
    public string? MunicipalRegistration { get; set; }
    public string CertificateMode { get; set; } = string.Empty;
    public string? CertificateReference { get; set; }
    public string? AuthorizationEndpoint { get; set; }
    public string? StatusEndpoint { get; set; }
    public string? EventEndpoint { get; set; }
    public string? DistributionEndpoint { get; set; }
    public string? TechnicalContactEmail { get; set; }
    public string CredentialStatus { get; set; } = string.Empty;
    public DateTime? LastHealthCheckAt { get; set; }
    public string? LastStatusCode { get; set; }
    public string? LastStatusMessage { get; set; }
    public string? Notes { get; set; }
}
