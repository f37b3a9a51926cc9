/*
 * Describes how a company connects to a fiscal service for one document type: the provider,
 * environment, issuer registrations, certificate reference and service endpoints. It defaults to
 * NFSe through "NfseNacional" in "Homologation", with certificate mode "PfxFile" and
 * CredentialStatus "NotConfigured". Documents and SPED fiscal batches tied to the profile hang off
 * it as collections.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class FiscalIntegrationProfile : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }

    public string Name { get; set; } = string.Empty;
    public string DocumentType { get; set; } = "NFSe";
    public string Provider { get; set; } = "NfseNacional";
    public string Environment { get; set; } = "Homologation";
    public string? Uf { get; set; }
    public string? MunicipalityCode { get; set; }
    public string IssuerTaxId { get; set; } = string.Empty;
    public string? StateRegistration { get; set; }
    public string? MunicipalRegistration { get; set; }
    public string CertificateMode { get; set; } = "PfxFile";
    public string? CertificateReference { get; set; }
    public string? AuthorizationEndpoint { get; set; }
    public string? StatusEndpoint { get; set; }
    public string? EventEndpoint { get; set; }
    public string? DistributionEndpoint { get; set; }
    public string CredentialStatus { get; set; } = "NotConfigured";
    public string? TechnicalContactEmail { get; set; }
    /// <summary>
    /// These three fields are single nullable values, so they hold only the latest check result and
    /// keep no history.
    /// </summary>
    public DateTime? LastHealthCheckAt { get; set; }
    public string? LastStatusCode { get; set; }
    public string? LastStatusMessage { get; set; }
    public string? Notes { get; set; }

    public IList<FiscalDocument> Documents { get; set; } = new List<FiscalDocument>();
    public IList<SpedFiscalBatch> SpedFiscalBatches { get; set; } = new List<SpedFiscalBatch>();
}
