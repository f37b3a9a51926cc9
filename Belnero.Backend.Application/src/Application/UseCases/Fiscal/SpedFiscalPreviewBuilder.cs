/*
 * Computes the ICMS and IPI pre-assessment shown before the file is generated, from item-level
 * rows built per document. DocumentRows is also used by SpedFiscalFileBuilder, so the totals and
 * groups here match what the file reports for the same documents. Warnings in Portuguese flag an
 * empty period, documents reported from header totals, and rows missing a CFOP or an ICMS CST.
 * Rows are grouped by CFOP, CST and rate, and each group is summed.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Response.Fiscal;

namespace Belnero.Backend.Application.UseCases.Fiscal;

internal static class SpedFiscalPreviewBuilder
{
    public static ResponseSpedFiscalPreview Build(IList<FiscalDocument> documents, DateTime periodStart, DateTime periodEnd)
    {
        var warnings = new List<string>();
        // An empty list still returns a full response with zero totals and no groups.
        if (documents.Count == 0)
        {
            warnings.Add("Nenhum documento NF-e/NFC-e autorizado foi encontrado para o periodo.");
        }

        var rows = documents.SelectMany(DocumentRows).ToList();
        // Only documents with no items at all are counted here. Documents whose items are all
        // inactive yield no rows and trigger no warning.
        var aggregateOnlyCount = documents.Count(item => item.Items.Count == 0);
        if (aggregateOnlyCount > 0)
        {
            warnings.Add($"{aggregateOnlyCount} documento(s) ainda nao possuem itens importados; a pre-apuracao usou totais do cabecalho.");
        }

        // DocumentRows falls back to an empty string, so an empty value here means no CFOP was
        // found on either the item or the document.
        var withoutCfop = rows.Count(row => string.IsNullOrWhiteSpace(row.Cfop));
        if (withoutCfop > 0)
        {
            warnings.Add($"{withoutCfop} item(ns) sem CFOP. Corrija antes da validacao no PVA.");
        }

        var withoutIcmsCst = rows.Count(row => string.IsNullOrWhiteSpace(row.CstIcms));
        if (withoutIcmsCst > 0)
        {
            warnings.Add($"{withoutIcmsCst} item(ns) sem CST/CSOSN de ICMS. Corrija antes da validacao no PVA.");
        }

        // Any direction other than "Inbound" counts as debit. A debit of 500 and a credit of 800
        // give 0 to pay and 300 to carry.
        var debit = rows.Where(row => row.Direction != "Inbound").Sum(row => row.IcmsAmount);
        var credit = rows.Where(row => row.Direction == "Inbound").Sum(row => row.IcmsAmount);
        // A group's document count counts distinct document Ids, so one document with several
        // items in the same group counts once.
        return new ResponseSpedFiscalPreview
        {
            PeriodStart = periodStart,
            PeriodEnd = periodEnd,
            DocumentCount = documents.Count,
            ItemCount = rows.Count,
            TotalDocumentAmount = documents.Sum(item => item.TotalAmount),
            IcmsDebitAmount = debit,
            IcmsCreditAmount = credit,
            IcmsToPayAmount = Math.Max(debit - credit, 0m),
            IcmsCreditToCarryAmount = Math.Max(credit - debit, 0m),
            IpiAmount = rows.Sum(row => row.IpiAmount),
            Warnings = warnings,
            Groups = rows
                .GroupBy(row => new { row.Cfop, row.CstIcms, row.IcmsRate })
                .OrderBy(group => group.Key.Cfop)
                .ThenBy(group => group.Key.CstIcms)
                .Select(group => new ResponseSpedFiscalPreviewGroup
                {
                    Cfop = group.Key.Cfop,
                    CstIcms = group.Key.CstIcms,
                    IcmsRate = group.Key.IcmsRate,
                    DocumentCount = group.Select(row => row.DocumentId).Distinct().Count(),
                    ItemCount = group.Count(),
                    OperationAmount = group.Sum(row => row.OperationAmount),
                    IcmsBaseAmount = group.Sum(row => row.IcmsBaseAmount),
                    IcmsAmount = group.Sum(row => row.IcmsAmount),
                    IpiAmount = group.Sum(row => row.IpiAmount)
                })
                .ToList()
        };
    }

    /// <summary>
    /// Rows are produced lazily. Active items are ordered by item number, and each item takes its
    /// CFOP, CST and rate from the document when its own value is missing; a CST falls back through
    /// the item's CSOSN before reaching the document.
    /// </summary>
    internal static IEnumerable<SpedFiscalRow> DocumentRows(FiscalDocument document)
    {
        if (document.Items.Count > 0)
        {
            foreach (var item in document.Items.Where(item => item.Active).OrderBy(item => item.ItemNumber))
            {
                yield return new SpedFiscalRow(
                    document.Id,
                    item.ItemNumber,
                    document.Direction,
                    Normalize(item.Cfop, document.Cfop ?? string.Empty),
                    Normalize(item.IcmsCst, item.IcmsCsosn ?? document.CstIcms ?? string.Empty),
                    item.IcmsRate > 0m ? item.IcmsRate : document.IcmsRate,
                    item.TotalAmount,
                    item.IcmsBaseAmount,
                    item.IcmsAmount,
                    item.IpiAmount);
            }

            // This stops the header-total row from also being returned for a document that has
            // items.
            yield break;
        }

        // A document without items becomes a single row numbered 1, using its header values. Its
        // ICMS base falls back to the total when the base is zero or negative.
        yield return new SpedFiscalRow(
            document.Id,
            1,
            document.Direction,
            Normalize(document.Cfop, string.Empty),
            Normalize(document.CstIcms, string.Empty),
            document.IcmsRate,
            document.TotalAmount,
            document.IcmsBaseAmount > 0m ? document.IcmsBaseAmount : document.TotalAmount,
            document.IcmsAmount,
            document.IpiAmount);
    }

    /// <summary>
    /// The fallback is returned without being trimmed or checked.
    /// </summary>
    private static string Normalize(string? value, string fallback)
    {
        return string.IsNullOrWhiteSpace(value) ? fallback : value.Trim();
    }
}
