/*
 * Thin wrappers that turn fiscal entities and FiscalIntegrationOptions into response DTOs through
 * the generated mappings, giving callers one overloaded Map.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.Fiscal;

namespace Belnero.Backend.Application.UseCases.Fiscal;

internal static class FiscalMapper
{
    public static ResponseFiscalIntegrationProfile Map(FiscalIntegrationProfile profile) => profile.MapToResponseFiscalIntegrationProfile();

    public static ResponseFiscalDocument Map(FiscalDocument document) => document.MapToResponseFiscalDocument();

    public static ResponseAccountingLedgerEntry Map(AccountingLedgerEntry entry) => entry.MapToResponseAccountingLedgerEntry();

    public static ResponseSpedFiscalBatch Map(SpedFiscalBatch batch) => batch.MapToResponseSpedFiscalBatch();

    public static ResponseFiscalIntegrationSettings Map(FiscalIntegrationOptions options) => options.MapToResponseFiscalIntegrationSettings();
}

/// <summary>
/// One flattened row per document item. It carries the document's direction alongside the item's
/// CFOP, ICMS CST and rate, and its operation, ICMS base, ICMS and IPI amounts.
/// </summary>
internal sealed record SpedFiscalRow(
    long DocumentId,
    int ItemNumber,
    string Direction,
    string Cfop,
    string CstIcms,
    decimal IcmsRate,
    decimal OperationAmount,
    decimal IcmsBaseAmount,
    decimal IcmsAmount,
    decimal IpiAmount);
