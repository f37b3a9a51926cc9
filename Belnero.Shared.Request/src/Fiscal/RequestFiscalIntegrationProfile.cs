/*
 * Configures how an issuer connects to a fiscal provider: document type, provider, environment,
 * tax registrations, certificate and endpoints. Unset, it is an "NFSe" profile for "NfseNacional"
 * in "Homologation", with "PfxFile" certificates and credentials "NotConfigured". Name and
 * IssuerTaxId start empty, and every endpoint is optional.
 */
namespace Belnero.Shared.Request.Fiscal
{
	public sealed class RequestFiscalIntegrationProfile
	{
		public long Id { get; set; }
		public string Name { get; set; } = string.Empty;
		public string DocumentType { get; set; } = "NFSe";
		public string Provider { get; set; } = "NfseNacional";
		public string Environment { get; set; } = "Homologation";
		public string IssuerTaxId { get; set; } = string.Empty;
		public string? Uf { get; set; }
		public string? MunicipalityCode { get; set; }
		public string? StateRegistration { get; set; }
		public string? MunicipalRegistration { get; set; }
		public string CertificateMode { get; set; } = "PfxFile";
		public string? CertificateReference { get; set; }
		public string CredentialStatus { get; set; } = "NotConfigured";
		public string? AuthorizationEndpoint { get; set; }
		public string? StatusEndpoint { get; set; }
		public string? EventEndpoint { get; set; }
		public string? DistributionEndpoint { get; set; }
		public string? TechnicalContactEmail { get; set; }
		public string? Notes { get; set; }
	}
}
