/*
 * Builds a pipe-delimited SPED Fiscal text file from the fiscal documents of one period, keeping
 * only documents whose model resolves to 55 or 65. Blocks 0, C, E and 1 are written in that order,
 * and each block's closing record counts that block's own lines. Item rows come from
 * SpedFiscalPreviewBuilder.DocumentRows, so the C190 summaries and the ICMS debit and credit in
 * block E use the same rows as the preview. Block 9 is appended last because it counts every line
 * already written, per record code and in total.
 */
using System.Globalization;
using System.Text;
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Request.Fiscal;

namespace Belnero.Backend.Application.UseCases.Fiscal;

internal static class SpedFiscalFileBuilder
{
    public static SpedFiscalFileResult Build(
        FiscalIntegrationProfile profile,
        IList<FiscalDocument> documents,
        RequestGenerateSpedFiscalBatch request,
        FiscalSpedOptions options)
    {
        // Documents with any other model, or with no model and an unrecognised kind, are dropped
        // here and appear in no block and no total.
        var includedDocuments = documents
            .Where(item =>
            {
                var model = ResolveDocumentModel(item);
                return model == "55" || model == "65";
            })
            .ToList();
        var lines = new List<string>();
        var start = request.PeriodStart.Date;
        var end = request.PeriodEnd.Date;
        var layout = Normalize(request.LayoutVersion, options.LayoutVersion);
        var spedProfile = Normalize(options.Profile, "B").ToUpperInvariant();
        var activity = Normalize(options.ActivityIndicator, "1");
        // A tax id with 11 digits goes into the second id field of record 0000 and any other
        // length goes into the first. For example, "12.345.678/0001-90" becomes 14 digits and
        // fills the first field.
        var cleanTaxId = OnlyDigits(profile.IssuerTaxId);

        // The closing record is not yet in the list when it is counted, so +1 includes it. For
        // example, 0000, 0001, 0005 and two 0150 lines give 5, and 0990 carries 6.
        var blockZeroStart = lines.Count;
        lines.Add(Line(
            "0000",
            layout,
            ResolvePurposeCode(request.FilePurpose),
            Date(start),
            Date(end),
            profile.Company?.CorporateName ?? profile.Company?.TradeName ?? profile.Name,
            cleanTaxId.Length == 11 ? string.Empty : cleanTaxId,
            cleanTaxId.Length == 11 ? cleanTaxId : string.Empty,
            profile.Uf,
            profile.StateRegistration,
            profile.MunicipalityCode,
            profile.MunicipalRegistration,
            string.Empty,
            spedProfile,
            activity));
        // The block opener is "0" when the block has data and "1" when it is empty.
        lines.Add(Line("0001", includedDocuments.Count > 0 ? "0" : "1"));
        lines.Add(Line("0005", profile.Company?.CorporateName ?? profile.Name, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, profile.TechnicalContactEmail));
        foreach (var document in includedDocuments.GroupBy(ParticipantCode).Select(group => group.First()))
        {
            // There is one participant line per distinct party code, taken from the first document
            // for that party.
            lines.Add(Line("0150", ParticipantCode(document), document.PartyName, "01058", IsCpf(document.PartyDocument) ? string.Empty : OnlyDigits(document.PartyDocument), IsCpf(document.PartyDocument) ? OnlyDigits(document.PartyDocument) : string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
        }

        lines.Add(Line("0990", lines.Count - blockZeroStart + 1));

        var blockCStart = lines.Count;
        lines.Add(Line("C001", includedDocuments.Count > 0 ? "0" : "1"));
        foreach (var document in includedDocuments)
        {
            var model = ResolveDocumentModel(document);
            // A blank document number falls back to the document Id.
            var number = Normalize(document.DocumentNumber, document.Id.ToString(CultureInfo.InvariantCulture));
            var series = Normalize(document.Series, "1");
            // A zero or negative ICMS base is reported as the document total.
            var baseAmount = document.IcmsBaseAmount > 0m ? document.IcmsBaseAmount : document.TotalAmount;
            var statusCode = Normalize(document.SpedFiscalDocumentStatusCode, ResolveFiscalStatusCode(document.Status));
            var rows = SpedFiscalPreviewBuilder.DocumentRows(document).ToList();
            lines.Add(Line(
                "C100",
                document.Direction == "Inbound" ? "0" : "1",
                document.Direction == "Inbound" ? "1" : "0",
                ParticipantCode(document),
                model,
                statusCode,
                series,
                number,
                OnlyDigits(document.AccessKey),
                Date(document.IssueDate),
                Date(document.IssueDate),
                Amount(document.TotalAmount),
                "2",
                string.Empty,
                string.Empty,
                Amount(document.TotalAmount),
                "9",
                string.Empty,
                string.Empty,
                string.Empty,
                Amount(baseAmount),
                Amount(document.IcmsAmount),
                "0",
                "0",
                Amount(document.IpiAmount),
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty));

            // Only active items produce C170 lines. A document whose items are all inactive gets
            // no C170 lines, and DocumentRows returns no rows for it either.
            foreach (var item in document.Items.Where(item => item.Active).OrderBy(item => item.ItemNumber))
            {
                lines.Add(Line(
                    "C170",
                    item.ItemNumber,
                    Normalize(item.ProductCode, $"ITEM-{item.ItemNumber}"),
                    item.Description,
                    Amount(item.Quantity),
                    Normalize(item.Unit, "UN"),
                    Amount(item.TotalAmount),
                    "0",
                    "0",
                    Normalize(item.IcmsCst, item.IcmsCsosn ?? document.CstIcms ?? "000"),
                    Normalize(item.Cfop, document.Cfop ?? (document.Direction == "Inbound" ? "1102" : "5102")),
                    string.Empty,
                    Amount(item.IcmsBaseAmount),
                    Amount(item.IcmsRate > 0m ? item.IcmsRate : document.IcmsRate),
                    Amount(item.IcmsAmount),
                    "0",
                    "0",
                    "0",
                    "0",
                    Normalize(item.IpiCst, string.Empty),
                    string.Empty,
                    Amount(item.IpiBaseAmount),
                    Amount(item.IpiRate),
                    Amount(item.IpiAmount),
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    Amount(item.PisAmount),
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    Amount(item.CofinsAmount),
                    string.Empty));
            }

            // Defaults for an empty CST or CFOP are applied only when the line is written, so
            // grouping uses the raw row values.
            foreach (var group in rows.GroupBy(row => new { row.CstIcms, row.Cfop, row.IcmsRate }).OrderBy(group => group.Key.Cfop).ThenBy(group => group.Key.CstIcms))
            {
                lines.Add(Line(
                    "C190",
                    Normalize(group.Key.CstIcms, "000"),
                    Normalize(group.Key.Cfop, document.Direction == "Inbound" ? "1102" : "5102"),
                    Amount(group.Key.IcmsRate),
                    Amount(group.Sum(row => row.OperationAmount)),
                    Amount(group.Sum(row => row.IcmsBaseAmount)),
                    Amount(group.Sum(row => row.IcmsAmount)),
                    "0",
                    "0",
                    "0",
                    Amount(group.Sum(row => row.IpiAmount)),
                    string.Empty));
            }
        }
        lines.Add(Line("C990", lines.Count - blockCStart + 1));

        var blockEStart = lines.Count;
        // Outbound ICMS is the debit and inbound ICMS is the credit. A debit of 1000 and a credit
        // of 300 give 700 to pay and 0 to carry; the reverse gives 0 to pay and 700 to carry.
        var allRows = includedDocuments.SelectMany(SpedFiscalPreviewBuilder.DocumentRows).ToList();
        var debit = allRows.Where(item => item.Direction != "Inbound").Sum(item => item.IcmsAmount);
        var credit = allRows.Where(item => item.Direction == "Inbound").Sum(item => item.IcmsAmount);
        var toPay = Math.Max(debit - credit, 0m);
        var toCarry = Math.Max(credit - debit, 0m);
        lines.Add(Line("E001", includedDocuments.Count > 0 ? "0" : "1"));
        // With no documents, block E holds only its opener and closing record.
        if (includedDocuments.Count > 0)
        {
            lines.Add(Line("E100", Date(start), Date(end)));
            lines.Add(Line("E110", Amount(debit), "0", "0", "0", Amount(credit), "0", "0", "0", "0", Amount(toPay), "0", Amount(toPay), Amount(toCarry), "0"));
        }

        lines.Add(Line("E990", lines.Count - blockEStart + 1));

        var block1Start = lines.Count;
        // Block 1 is always written as empty, so 1990 always carries 2.
        lines.Add(Line("1001", "1"));
        lines.Add(Line("1990", lines.Count - block1Start + 1));

        // Block 9 must come after every other line, because it counts all lines already in the
        // list.
        AppendBlock9(lines);

        // Records are separated by CRLF, and the last record also ends with CRLF.
        var content = string.Join("\r\n", lines) + "\r\n";
        return new SpedFiscalFileResult
        {
            Content = content,
            RecordCount = lines.Count,
            DocumentCount = includedDocuments.Count,
            TotalDocumentAmount = includedDocuments.Sum(item => item.TotalAmount),
            IcmsAmount = includedDocuments.Sum(item => item.IcmsAmount),
            IpiAmount = includedDocuments.Sum(item => item.IpiAmount)
        };
    }

    private static void AppendBlock9(List<string> lines)
    {
        // The counts cover only the lines written before block 9. The four block-9 codes are added
        // to the list separately so that each of them gets its own 9900 line.
        var countBeforeBlock9 = lines.Count;
        var counts = lines.Select(RecordCode).GroupBy(code => code).ToDictionary(group => group.Key, group => group.Count());
        var recordCodes = counts.Keys.Concat(["9001", "9900", "9990", "9999"]).Distinct().OrderBy(code => code, StringComparer.Ordinal).ToList();
        var registerLines = recordCodes.Count;
        // The block-9 count covers 9001, one 9900 per code and 9990, leaving out 9999. For
        // example, with 20 earlier lines and 12 distinct earlier codes there are 16 codes, so 9990
        // carries 18 and 9999 carries 20 + 18 + 1 = 39.
        var block9RecordCount = registerLines + 2;
        var finalRecordCount = countBeforeBlock9 + block9RecordCount + 1;
        lines.Add(Line("9001", "0"));
        foreach (var code in recordCodes)
        {
            // The block-9 totals are fixed, because those lines were not in the list when the
            // counts were taken. 9900 occurs once per code.
            var total = code switch
            {
                "9001" => 1,
                "9900" => registerLines,
                "9990" => 1,
                "9999" => 1,
                _ => counts[code]
            };
            lines.Add(Line("9900", code, total));
        }

        lines.Add(Line("9990", block9RecordCount));
        lines.Add(Line("9999", finalRecordCount));
    }

    /// <summary>
    /// Each field is followed by a pipe and the line also starts with one, so Line("0001", "0")
    /// gives "|0001|0|". A null field becomes an empty field.
    /// </summary>
    private static string Line(params object?[] fields)
    {
        var builder = new StringBuilder("|");
        foreach (var field in fields)
        {
            builder.Append(Clean(field?.ToString()));
            builder.Append('|');
        }

        return builder.ToString();
    }

    /// <summary>
    /// The code is the text between the first and second pipe. If there is no second pipe, the line
    /// is trimmed of pipes instead.
    /// </summary>
    private static string RecordCode(string line)
    {
        var end = line.IndexOf('|', 1);
        return end > 1 ? line.Substring(1, end - 1) : line.Trim('|');
    }

    private static string ResolveDocumentModel(FiscalDocument document)
    {
        // An explicit model always wins. Otherwise NFCe maps to "65" and NFe to "55", and any
        // other kind maps to an empty model, which the filter in Build excludes.
        return Normalize(document.FiscalDocumentModel, document.DocumentKind == "NFCe" ? "65" : document.DocumentKind == "NFe" ? "55" : string.Empty);
    }

    private static string ResolveFiscalStatusCode(string status)
    {
        // Every status other than Canceled and Denied, including null, is reported as "00".
        return status switch
        {
            "Canceled" => "02",
            "Denied" => "04",
            _ => "00"
        };
    }

    private static string ResolvePurposeCode(string? purpose)
    {
        // The match ignores case and accepts either the English or the Portuguese name. Null or
        // anything else gives "0".
        return string.Equals(purpose, "Substitute", StringComparison.OrdinalIgnoreCase) || string.Equals(purpose, "Retificadora", StringComparison.OrdinalIgnoreCase)
            ? "1"
            : "0";
    }

    private static string ParticipantCode(FiscalDocument document)
    {
        var cleanDocument = OnlyDigits(document.PartyDocument);
        // "123.456.789-09" gives "P12345678909". A party with no digits in its document gets "P"
        // plus the document Id, so it becomes its own participant.
        return "P" + (string.IsNullOrWhiteSpace(cleanDocument) ? document.Id.ToString(CultureInfo.InvariantCulture) : cleanDocument);
    }

    /// <summary>
    /// Day, month and four-digit year, with no separators.
    /// </summary>
    private static string Date(DateTime date) => date.ToString("ddMMyyyy", CultureInfo.InvariantCulture);

    /// <summary>
    /// The value is rounded to 4 places with decimal.Round's default to-even rule, trailing zeros
    /// are dropped and a comma is used as the decimal mark. For example, 10.00 gives "10", 1234.5
    /// gives "1234,5" and 0.123456 gives "0,1235".
    /// </summary>
    private static string Amount(decimal value) => decimal.Round(value, 4).ToString("0.####", CultureInfo.InvariantCulture).Replace('.', ',');

    private static bool IsCpf(string? value) => OnlyDigits(value).Length == 11;

    private static string OnlyDigits(string? value) => string.IsNullOrWhiteSpace(value) ? string.Empty : new string(value.Where(char.IsDigit).ToArray());

    private static string Normalize(string? value, string fallback) => string.IsNullOrWhiteSpace(value) ? fallback : value.Trim();

    /// <summary>
    /// Pipes and line breaks inside a value would split the record or the line, so they become
    /// spaces. Whitespace-only values become empty.
    /// </summary>
    private static string Clean(string? value)
    {
        return string.IsNullOrWhiteSpace(value)
            ? string.Empty
            : value.Replace("|", " ", StringComparison.Ordinal).Replace("\r", " ", StringComparison.Ordinal).Replace("\n", " ", StringComparison.Ordinal).Trim();
    }
}
