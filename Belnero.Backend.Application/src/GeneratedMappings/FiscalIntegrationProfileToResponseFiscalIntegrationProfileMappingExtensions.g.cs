using System;
using Belnero.Shared.Response.Fiscal;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class FiscalIntegrationProfileToResponseFiscalIntegrationProfileMappingExtensions_7926B452
    {
        public static void ApplyFromFiscalIntegrationProfile(this ResponseFiscalIntegrationProfile target, FiscalIntegrationProfile source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.Name = source.Name;
            target.DocumentType = source.DocumentType;
            target.Provider = source.Provider;
            target.Environment = source.Environment;
            target.Uf = source.Uf;
            target.MunicipalityCode = source.MunicipalityCode;
            target.IssuerTaxId = source.IssuerTaxId;
            target.StateRegistration = source.StateRegistration;
            target.MunicipalRegistration = source.MunicipalRegistration;
            target.CertificateMode = source.CertificateMode;
            target.CertificateReference = source.CertificateReference;
            target.AuthorizationEndpoint = source.AuthorizationEndpoint;
            target.StatusEndpoint = source.StatusEndpoint;
            target.EventEndpoint = source.EventEndpoint;
            target.DistributionEndpoint = source.DistributionEndpoint;
            target.TechnicalContactEmail = source.TechnicalContactEmail;
            target.CredentialStatus = source.CredentialStatus;
            target.LastHealthCheckAt = source.LastHealthCheckAt;
            target.LastStatusCode = source.LastStatusCode;
            target.LastStatusMessage = source.LastStatusMessage;
            target.Notes = source.Notes;
        }

        public static ResponseFiscalIntegrationProfile MapToResponseFiscalIntegrationProfile(this FiscalIntegrationProfile source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseFiscalIntegrationProfile();
            target.ApplyFromFiscalIntegrationProfile(source);
            return target;
        }

    }
}
