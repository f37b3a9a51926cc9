/*
 * Turns company requests into Company entities for both register and update. The generated mapping
 * copies the fields, then shared normalization trims names and turns blank optional text into
 * null. Address and document are built as new child entities only when the request carries any
 * non-blank value for them. FromProvision converts a provisioning request into the same
 * RequestCompany shape, so it can go through the same path. CompanyResponseMapper wraps the
 * generated entity-to-response mapping.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Request.Company;
using Belnero.Shared.Request.Address;
using Belnero.Shared.Request.Document;
using Belnero.Shared.Response.Company;
using System;
using System.Linq;

namespace Belnero.Backend.Application.UseCases.Company;

internal static class CompanyEntityFactory
{
    public static Belnero.Backend.Domain.Entities.Company Create(RequestCompany request)
    {
        var company = request.MapToCompany();
        // A default RegisterDate is replaced with now; any other value is converted to UTC by
        // DateTimeOffset.ToUniversalTime, keeping the same instant.
        company.RegisterDate = request.RegisterDate == default ? DateTimeOffset.UtcNow : request.RegisterDate.ToUniversalTime();
        ApplyNormalizedValues(company, request);
        company.Address = CreateAddress(request.Address);
        company.Document = CreateDocument(request.Document);
        return company;
    }

    /// <summary>
    /// Unlike Create, a missing or all-blank address or document leaves the stored one untouched,
    /// so an update cannot clear either through this path.
    /// </summary>
    public static void Apply(Belnero.Backend.Domain.Entities.Company company, RequestCompany request)
    {
        company.ApplyFromRequestCompany(request);
        ApplyNormalizedValues(company, request);

        var address = CreateAddress(request.Address);
        if (address is not null)
            company.Address = address;

        var document = CreateDocument(request.Document);
        if (document is not null)
            company.Document = document;
    }

    /// <summary>
    /// Trim is called on both names without a null check, so callers must have rejected blank names
    /// first, as both validators do. An Email of "  " becomes null, not an empty string.
    /// </summary>
    private static void ApplyNormalizedValues(Belnero.Backend.Domain.Entities.Company company, RequestCompany request)
    {
        company.CorporateName = request.CorporateName.Trim();
        company.TradeName = request.TradeName.Trim();
        company.Email = NormalizeOptional(request.Email);
        company.Phone = NormalizeOptional(request.Phone);
        company.Website = NormalizeOptional(request.Website);
        company.ExternalReference = NormalizeOptional(request.ExternalReference);
        company.SubscriptionStatus = NormalizeOptional(request.SubscriptionStatus);
        company.SubscriptionProvider = NormalizeOptional(request.SubscriptionProvider);
        company.SubscriptionProviderId = NormalizeOptional(request.SubscriptionProviderId);
    }

    /// <summary>
    /// Provisioned companies are always active, and SubscriptionStatus defaults to "active" when
    /// absent. A document is built only for a non-blank number, keeping its digits alone, so
    /// "12.345.678/0001-90" becomes "12345678000190".
    /// </summary>
    public static RequestCompany FromProvision(RequestProvisionCompany request)
    {
        return new RequestCompany
        {
            Active = true,
            CorporateName = request.CorporateName,
            TradeName = request.TradeName,
            Email = request.Email,
            Phone = request.Phone,
            Website = request.Website,
            ExternalReference = request.ExternalReference,
            SubscriptionStatus = request.SubscriptionStatus ?? "active",
            SubscriptionProvider = request.SubscriptionProvider,
            SubscriptionProviderId = request.SubscriptionProviderId,
            Address = request.Address,
            Document = string.IsNullOrWhiteSpace(request.DocumentNumber)
                ? null
                : new RequestDocument
                {
                    Type = "CNPJ",
                    Number = new string(request.DocumentNumber.Where(char.IsDigit).ToArray()),
                    Issuer = "Receita Federal",
                    Country = "Brasil",
                    State = "Ativo"
                }
        };
    }

    /// <summary>
    /// All-blank input yields null rather than an empty address, and a null Complement is stored as
    /// an empty string.
    /// </summary>
    private static Address? CreateAddress(RequestAddress? address)
    {
        if (address is null || IsEmptyAddress(address))
            return null;

        return new Address
        {
            RegisterDate = DateTimeOffset.UtcNow,
            Active = true,
            Street = address.Street,
            Number = address.Number,
            Complement = address.Complement ?? string.Empty,
            Neighborhood = address.Neighborhood,
            City = address.City,
            State = address.State,
            Country = address.Country,
            ZipCode = address.ZipCode
        };
    }

    /// <summary>
    /// The stored number keeps only its digits. IsEmptyDocument ignores IssueDate and BirthDate, so
    /// a document carrying only dates counts as empty.
    /// </summary>
    private static Document? CreateDocument(RequestDocument? document)
    {
        if (document is null || IsEmptyDocument(document))
            return null;

        return new Document
        {
            RegisterDate = DateTimeOffset.UtcNow,
            Active = true,
            Type = document.Type,
            Number = new string(document.Number.Where(char.IsDigit).ToArray()),
            Issuer = document.Issuer,
            IssueDate = EnsureUtc(document.IssueDate),
            BirthDate = EnsureUtc(document.BirthDate),
            Country = document.Country,
            State = document.State
        };
    }

    private static string? NormalizeOptional(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
    /// <summary>
    /// Only the Kind is relabelled: a Local 10:00 stays 10:00 marked Utc, with no clock conversion,
    /// unlike RegisterDate above.
    /// </summary>
    private static DateTime? EnsureUtc(DateTime? value) => value?.Kind == DateTimeKind.Utc ? value : value is null ? null : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
    private static bool IsEmptyAddress(RequestAddress address) => string.IsNullOrWhiteSpace(address.ZipCode) && string.IsNullOrWhiteSpace(address.Street) && string.IsNullOrWhiteSpace(address.Number) && string.IsNullOrWhiteSpace(address.Neighborhood) && string.IsNullOrWhiteSpace(address.City) && string.IsNullOrWhiteSpace(address.State) && string.IsNullOrWhiteSpace(address.Country) && string.IsNullOrWhiteSpace(address.Complement);
    private static bool IsEmptyDocument(RequestDocument document) => string.IsNullOrWhiteSpace(document.Type) && string.IsNullOrWhiteSpace(document.Number) && string.IsNullOrWhiteSpace(document.Issuer) && string.IsNullOrWhiteSpace(document.Country) && string.IsNullOrWhiteSpace(document.State);
}

internal static class CompanyResponseMapper
{
    public static ResponseCompany Map(Belnero.Backend.Domain.Entities.Company company) => company.MapToResponseCompany();
}
