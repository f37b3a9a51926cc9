/*
 * Turns an uploaded NF-e or NFC-e XML into a ParsedFiscalXml, checked against the company's
 * FiscalIntegrationProfile. Parse validates the XML and its model, finds the authorization
 * protocol if present and decides direction by comparing tax ids with the profile. It then maps
 * the protocol status and reads items and totals. Problems that do not stop the import become
 * warnings, and missing numbers and dates fall back to 0, null or the current time instead of
 * failing.
 */
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Exceptions.Helpers;

namespace Belnero.Backend.Application.UseCases.Fiscal;

/// <summary>
/// A plain result holder: the initializers are defaults only, because Parse sets every property.
/// </summary>
internal sealed class ParsedFiscalXml
{
    public string DocumentKind { get; init; } = "NFe";
    public string Model { get; init; } = "55";
    public string Direction { get; init; } = "Inbound";
    public string PartyName { get; init; } = string.Empty;
    public string? PartyDocument { get; init; }
    public decimal TotalAmount { get; init; }
    public string Status { get; init; } = "Draft";
    public string? FiscalStatusCode { get; init; }
    public string? FiscalStatusMessage { get; init; }
    public string AccessKey { get; init; } = string.Empty;
    public string? ProtocolNumber { get; init; }
    public string? DocumentNumber { get; init; }
    public string? Series { get; init; }
    public string? Cfop { get; init; }
    public string? CstIcms { get; init; }
    public decimal IcmsRate { get; init; }
    public decimal IcmsBaseAmount { get; init; }
    public decimal IcmsAmount { get; init; }
    public decimal IpiAmount { get; init; }
    public string? SpedFiscalStatusCode { get; init; }
    public DateTime IssueDate { get; init; }
    public DateTime? AuthorizedAt { get; init; }
    public List<FiscalDocumentItem> Items { get; init; } = [];
    public List<string> Warnings { get; init; } = [];
}

/// <summary>
/// Reads an NF-e/NFC-e (layout 4.00) as sent by SEFAZ, either the bare NFe or the nfeProc with its protocol.
/// </summary>
internal static class FiscalXmlImportParser
{
    private static readonly XNamespace Nfe = "http://www.portalfiscal.inf.br/nfe";

    public static ParsedFiscalXml Parse(string xml, FiscalIntegrationProfile profile)
    {
        XDocument document;
        // Malformed XML is reported as a validation error on the XmlFile field instead of
        // surfacing the XmlException.
        try { document = XDocument.Parse(xml); }
        catch (XmlException) { throw Invalid("O arquivo enviado nao e um XML valido."); }

        // Descendants finds infNFe both in a bare NFe and inside an nfeProc wrapper.
        var inf = document.Descendants(Nfe + "infNFe").FirstOrDefault() ?? throw Invalid("O XML enviado nao e uma NF-e/NFC-e.");
        var ide = inf.Element(Nfe + "ide");
        // If ide or mod is missing, model is null and the switch throws the unsupported-model
        // error.
        var model = Text(ide, "mod");
        var kind = model switch
        {
            "55" => "NFe",
            "65" => "NFCe",
            _ => throw Invalid("Modelo fiscal nao suportado. Envie NF-e (55) ou NFC-e (65).")
        };
        // Searching the whole document also finds the infProt of an nfeProc. A bare NFe gives null
        // here, and Text on a null parent returns null.
        var protocol = document.Descendants(Nfe + "infProt").FirstOrDefault();
        // The Id attribute with NFe removed is preferred and chNFe from the protocol is the
        // fallback; with neither, the import fails.
        var accessKey = ListFiscalBoardUseCase.Normalize(((string?)inf.Attribute("Id"))?.Replace("NFe", string.Empty)) ?? Text(protocol, "chNFe")
            ?? throw Invalid("Chave de acesso nao encontrada no XML.");

        var warnings = new List<string>();
        var emit = inf.Element(Nfe + "emit");
        var dest = inf.Element(Nfe + "dest");
        var profileTaxId = Digits(profile.IssuerTaxId);
        // Only digits are compared, so formatting differences do not matter. The document is
        // outbound when the profile is the issuer; otherwise it is inbound, with a warning if the
        // profile is not the recipient either. Digits of a missing id is empty, so two missing ids
        // compare equal.
        var outbound = Digits(TaxId(emit)) == profileTaxId;
        if (!outbound && Digits(TaxId(dest)) != profileTaxId)
            warnings.Add("Nem o emitente nem o destinatario correspondem ao CNPJ/CPF do perfil fiscal.");
        // The counterpart is the recipient for outbound documents and the issuer for inbound ones.
        var party = outbound ? dest : emit;

        var statusCode = Text(protocol, "cStat");
        // A missing cStat means there is no protocol, giving Draft. Any code not listed is Denied.
        var status = statusCode switch
        {
            null => "Draft",
            "100" or "150" => "Authorized",
            "101" or "135" or "151" or "155" => "Canceled",
            _ => "Denied"
        };
        if (statusCode is null) warnings.Add("XML sem protocolo de autorizacao; documento importado como rascunho.");

        // Select passes each det's zero-based position as ParseItem's index argument.
        var items = inf.Elements(Nfe + "det").Select(ParseItem).ToList();
        // Document-level CFOP, CST and rate come from the first item only; with no items they are
        // null and 0.
        var first = items.FirstOrDefault();
        // Totals come from ICMSTot; when it is missing, Number returns 0 for each amount.
        var total = inf.Element(Nfe + "total")?.Element(Nfe + "ICMSTot");
        return new ParsedFiscalXml
        {
            DocumentKind = kind,
            Model = model,
            Direction = outbound ? "Outbound" : "Inbound",
            PartyName = Text(party, "xNome") ?? "Consumidor nao identificado",
            PartyDocument = TaxId(party),
            TotalAmount = Number(total, "vNF"),
            Status = status,
            FiscalStatusCode = statusCode,
            FiscalStatusMessage = Text(protocol, "xMotivo"),
            AccessKey = accessKey,
            ProtocolNumber = Text(protocol, "nProt"),
            DocumentNumber = Text(ide, "nNF"),
            Series = Text(ide, "serie"),
            Cfop = first?.Cfop,
            CstIcms = first?.IcmsCst ?? first?.IcmsCsosn,
            IcmsRate = first?.IcmsRate ?? 0m,
            IcmsBaseAmount = Number(total, "vBC"),
            IcmsAmount = Number(total, "vICMS"),
            IpiAmount = Number(total, "vIPI"),
            SpedFiscalStatusCode = status switch { "Authorized" => "00", "Canceled" => "02", "Denied" => "04", _ => null },
            IssueDate = Date(Text(ide, "dhEmi") ?? Text(ide, "dEmi")) ?? DateTime.UtcNow,
            AuthorizedAt = status == "Authorized" ? Date(Text(protocol, "dhRecbto")) : null,
            Items = items,
            Warnings = warnings
        };
    }

    /// <summary>
    /// The ICMS group is the first child of ICMS, and the IPI group is the first child of IPI that
    /// has a CST element.
    /// </summary>
    private static FiscalDocumentItem ParseItem(XElement det, int index)
    {
        var prod = det.Element(Nfe + "prod");
        var tax = det.Element(Nfe + "imposto");
        var icms = tax?.Element(Nfe + "ICMS")?.Elements().FirstOrDefault();
        var ipi = tax?.Element(Nfe + "IPI")?.Elements().FirstOrDefault(group => group.Element(Nfe + "CST") != null);
        // IcmsCst joins origin and CST, so orig 0 and CST 00 give 000. A missing orig concatenates
        // as an empty string, giving 00.
        var cst = Text(icms, "CST");
        // nItem is used when it parses as an integer; otherwise the 1-based position is used, so
        // index 2 gives item 3.
        var number = int.TryParse((string?)det.Attribute("nItem"), out var n) ? n : index + 1;
        return new FiscalDocumentItem
        {
            ItemNumber = number,
            ProductCode = Text(prod, "cProd") ?? $"ITEM-{number}",
            Ean = Text(prod, "cEAN"),
            Description = Text(prod, "xProd") ?? string.Empty,
            Ncm = Text(prod, "NCM"),
            Cest = Text(prod, "CEST"),
            Cfop = Text(prod, "CFOP") ?? string.Empty,
            IcmsCst = cst is null ? null : Text(icms, "orig") + cst,
            IcmsCsosn = Text(icms, "CSOSN"),
            IpiCst = Text(ipi, "CST"),
            Unit = Text(prod, "uCom") ?? "UN",
            Quantity = Number(prod, "qCom"),
            UnitAmount = Number(prod, "vUnCom"),
            TotalAmount = Number(prod, "vProd"),
            IcmsBaseAmount = Number(icms, "vBC"),
            IcmsRate = Number(icms, "pICMS"),
            IcmsAmount = Number(icms, "vICMS"),
            IpiBaseAmount = Number(ipi, "vBC"),
            IpiRate = Number(ipi, "pIPI"),
            IpiAmount = Number(ipi, "vIPI"),
            PisAmount = Number(tax?.Element(Nfe + "PIS")?.Elements().FirstOrDefault(), "vPIS"),
            CofinsAmount = Number(tax?.Element(Nfe + "COFINS")?.Elements().FirstOrDefault(), "vCOFINS")
        };
    }

    private static string? Text(XElement? parent, string name) => ListFiscalBoardUseCase.Normalize(parent?.Element(Nfe + name)?.Value);

    /// <summary>
    /// Parsing uses the invariant culture, so 1234.56 reads the same on any server locale. Missing
    /// or unparsable values become 0.
    /// </summary>
    private static decimal Number(XElement? parent, string name) =>
        decimal.TryParse(Text(parent, name), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? value : 0m;

    /// <summary>
    /// A value with an offset is converted to UTC, and one without an offset is taken as UTC. Null
    /// or unparsable input gives null.
    /// </summary>
    private static DateTime? Date(string? value) =>
        DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var date) ? date.UtcDateTime : null;

    /// <summary>
    /// CNPJ takes precedence over CPF.
    /// </summary>
    private static string? TaxId(XElement? party) => Text(party, "CNPJ") ?? Text(party, "CPF");

    /// <summary>
    /// Keeps only the digits, so 12.3-4 becomes 1234, and null becomes an empty string.
    /// </summary>
    private static string Digits(string? value) => new((value ?? string.Empty).Where(char.IsDigit).ToArray());

    /// <summary>
    /// Returns the exception rather than throwing it, so callers use it in throw statements and
    /// throw expressions.
    /// </summary>
    private static Exception Invalid(string message) => HttpError.UnprocessableEntity("XmlFile", message, "Falha na validacao");
}
