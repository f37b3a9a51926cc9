/*
 * Drives the fiscal API end to end through an admin client: integration profiles, hand-entered and
 * imported documents, status changes, ledger entries, the board read from /api/fiscal, and the
 * SPED Fiscal preview, batch and download. Each test first creates its own profile with
 * NewProfile. Every import and SPED request is scoped to that profile id, so records added by
 * other tests in the shared fixture do not change the counts checked. NfeXml builds one authorized
 * NF-e with two items, and its totals feed the import and SPED assertions.
 */
using System.Net;
using System.Text;
using System.Text.Json;

namespace Belnero.Backend.Tests;

/// <summary>
/// Joins the xUnit "api" collection, so these test classes share one ApiFixture instance and do not
/// run in parallel with each other.
/// </summary>
[Collection("api")]
public sealed class FiscalTests(ApiFixture api)
{
    /// <summary>
    /// The same issuer tax id is used for the profile and as the emitter in the generated XML, so
    /// every generated note is issued by the profile's own tax id.
    /// </summary>
    private const string IssuerCnpj = "12345678000190";

    /// <summary>
    /// Returns a processed NF-e for a given access key and issue day, carrying an authorized
    /// protocol (cStat 100). The amounts are chosen to add up: item ICMS 4.50 + 13.50 = 18.00 as in
    /// ICMSTot, products 25.00 + 75.00 = 100.00, and invoice total 100.00 + 3.75 IPI = 103.75. Only
    /// the key and the day vary, so calls with different keys give distinct documents with
    /// identical amounts.
    /// </summary>
    private static string NfeXml(string key, string day) => $"""
        <?xml version="1.0" encoding="UTF-8"?>
        <nfeProc xmlns="http://www.portalfiscal.inf.br/nfe" versao="4.00">
          <NFe>
            <infNFe Id="NFe{key}" versao="4.00">
              <ide><cUF>35</cUF><mod>55</mod><serie>1</serie><nNF>123</nNF><dhEmi>{day}T10:00:00-03:00</dhEmi><tpNF>1</tpNF></ide>
              <emit><CNPJ>{IssuerCnpj}</CNPJ><xNome>Loja Exemplo Ltda</xNome></emit>
              <dest><CNPJ>98765432000110</CNPJ><xNome>Cliente Exemplo SA</xNome></dest>
              <det nItem="1">
                <prod><cProd>P001</cProd><cEAN>SEM GTIN</cEAN><xProd>Parafuso</xProd><NCM>73181500</NCM><CFOP>5102</CFOP><uCom>UN</uCom><qCom>10.0000</qCom><vUnCom>2.50</vUnCom><vProd>25.00</vProd></prod>
                <imposto>
                  <ICMS><ICMS00><orig>0</orig><CST>00</CST><vBC>25.00</vBC><pICMS>18.00</pICMS><vICMS>4.50</vICMS></ICMS00></ICMS>
                  <PIS><PISAliq><CST>01</CST><vPIS>0.41</vPIS></PISAliq></PIS>
                  <COFINS><COFINSAliq><CST>01</CST><vCOFINS>1.90</vCOFINS></COFINSAliq></COFINS>
                </imposto>
              </det>
              <det nItem="2">
                <prod><cProd>P002</cProd><cEAN>SEM GTIN</cEAN><xProd>Porca</xProd><NCM>73181600</NCM><CFOP>5102</CFOP><uCom>UN</uCom><qCom>100.0000</qCom><vUnCom>0.75</vUnCom><vProd>75.00</vProd></prod>
                <imposto>
                  <ICMS><ICMS00><orig>0</orig><CST>00</CST><vBC>75.00</vBC><pICMS>18.00</pICMS><vICMS>13.50</vICMS></ICMS00></ICMS>
                  <IPI><cEnq>999</cEnq><IPITrib><CST>50</CST><vBC>75.00</vBC><pIPI>5.00</pIPI><vIPI>3.75</vIPI></IPITrib></IPI>
                </imposto>
              </det>
              <total><ICMSTot><vBC>100.00</vBC><vICMS>18.00</vICMS><vProd>100.00</vProd><vIPI>3.75</vIPI><vNF>103.75</vNF></ICMSTot></total>
            </infNFe>
          </NFe>
          <protNFe versao="4.00"><infProt><chNFe>{key}</chNFe><dhRecbto>{day}T10:05:00-03:00</dhRecbto><nProt>135240000000001</nProt><cStat>100</cStat><xMotivo>Autorizado o uso da NF-e</xMotivo></infProt></protNFe>
        </nfeProc>
        """;

    /// <summary>
    /// Posts any body and returns the parsed JSON. The body is read before the status check, so a
    /// mismatch fails with the status and the response text in the message.
    /// </summary>
    private static async Task<JsonElement> Post(HttpClient client, string url, HttpContent body, HttpStatusCode expected)
    {
        var response = await client.PostAsync(url, body);
        var json = await ApiFixture.ReadJson(response);
        Assert.True(response.StatusCode == expected, $"{response.StatusCode}: {json}");
        return json;
    }

    /// <summary>
    /// Creates a fresh profile in UF SP, expecting 201, and returns its id.
    /// </summary>
    private static async Task<long> NewProfile(HttpClient client) =>
        (await Post(client, "/api/fiscal/profiles", ApiFixture.Json(new { name = "Matriz", documentType = "NFe", provider = "Sefaz", issuerTaxId = IssuerCnpj, uf = "SP" }), HttpStatusCode.Created))
            .GetProperty("id").GetInt64();

    /// <summary>
    /// Uploads a multipart form with the profile id as a text field and the XML as UTF-8 bytes
    /// under the file field xmlFile, using the given file name. UTF-8 matches the encoding that the
    /// XML declares.
    /// </summary>
    private static Task<JsonElement> Import(HttpClient client, long profileId, string xml, string fileName, HttpStatusCode expected) =>
        Post(client, "/api/fiscal/documents/import-xml", new MultipartFormDataContent
        {
            { new StringContent(profileId.ToString()), "fiscalIntegrationProfileId" },
            { new ByteArrayContent(Encoding.UTF8.GetBytes(xml)), "xmlFile", fileName }
        }, expected);

    [Fact]
    public async Task Profile_document_status_and_ledger_entry_are_saved_and_shown_on_the_board()
    {
        var client = await api.AdminClientAsync();
        var profileId = await NewProfile(client);
        // Posting again with the id updates the profile instead of creating one, hence 200. The
        // lowercase uf is sent to show that the API stores it upper-cased.
        var profile = await Post(client, "/api/fiscal/profiles", ApiFixture.Json(new { id = profileId, name = "Matriz SP", documentType = "NFe", provider = "Sefaz", issuerTaxId = IssuerCnpj, uf = "sp" }), HttpStatusCode.OK);
        Assert.Equal("SP", profile.GetProperty("uf").GetString());

        // A hand-entered NFSe under the same profile; its id feeds both the status change and the
        // board check.
        var documentId = (await Post(client, "/api/fiscal/documents", ApiFixture.Json(new { fiscalIntegrationProfileId = profileId, documentKind = "NFSe", partyName = "Cliente", description = "Consultoria", totalAmount = 500 }), HttpStatusCode.Created))
            .GetProperty("id").GetInt64();
        var document = await Post(client, "/api/fiscal/documents/status", ApiFixture.Json(new { documentId, status = "Authorized", protocolNumber = "999" }), HttpStatusCode.OK);
        Assert.Equal("Authorized", document.GetProperty("status").GetString());

        // The ledger entry takes no profile, and the API gives it an entry number that begins with
        // ACC-.
        var entry = await Post(client, "/api/fiscal/ledger-entries", ApiFixture.Json(new { description = "Receita de servico", debitAccount = "1.1.2", creditAccount = "3.1.1", amount = 500 }), HttpStatusCode.Created);
        Assert.StartsWith("ACC-", entry.GetProperty("entryNumber").GetString());

        var board = await ApiFixture.ReadJson(await client.GetAsync("/api/fiscal"));
        // None of these tests post settings, so the board is expected to report the Homologation
        // environment.
        Assert.Equal("Homologation", board.GetProperty("settings").GetProperty("environment").GetString());
        // Checks by id rather than by count, since other tests in the collection add their own
        // profiles, documents and entries.
        Assert.Contains(board.GetProperty("profiles").EnumerateArray(), x => x.GetProperty("id").GetInt64() == profileId);
        Assert.Contains(board.GetProperty("documents").EnumerateArray(), x => x.GetProperty("id").GetInt64() == documentId);
        Assert.Contains(board.GetProperty("ledgerEntries").EnumerateArray(), x => x.GetProperty("id").GetInt64() == entry.GetProperty("id").GetInt64());
    }

    [Fact]
    public async Task An_nfe_xml_becomes_an_authorized_document_with_its_two_items()
    {
        var client = await api.AdminClientAsync();
        var profileId = await NewProfile(client);
        // The key and the day go into both the infNFe Id and the protocol, so the import sees one
        // consistent note.
        var import = await Import(client, profileId, NfeXml("35240512345678000190550010000001231000001234", "2024-05-10"), "nota.xml", HttpStatusCode.Created);
        Assert.Equal(2, import.GetProperty("importedItems").GetInt32());
        var document = import.GetProperty("document");
        // The status comes from the authorized protocol inside the XML, with no separate status
        // call.
        Assert.Equal("Authorized", document.GetProperty("status").GetString());
        Assert.Equal("Outbound", document.GetProperty("direction").GetString());
        // The party is taken from the dest block, which is the client, not the emitter.
        Assert.Equal("Cliente Exemplo SA", document.GetProperty("partyName").GetString());
        // 103.75 is vNF from ICMSTot: the 100.00 of products plus 3.75 IPI.
        Assert.Equal(103.75m, document.GetProperty("totalAmount").GetDecimal());
        // Both sides are sorted before comparing, so the test does not depend on the order in
        // which the API lists items.
        Assert.Equal(["P001", "P002"], document.GetProperty("items").EnumerateArray().Select(x => x.GetProperty("productCode").GetString()).Order());
    }

    [Fact]
    public async Task A_file_that_is_not_nfe_xml_is_refused()
    {
        var client = await api.AdminClientAsync();
        var profileId = await NewProfile(client);
        // Well-formed XML without the NF-e structure gets 422 and a validation error message.
        var refused = await Import(client, profileId, "<pedido><item>1</item></pedido>", "pedido.xml", HttpStatusCode.UnprocessableEntity);
        Assert.Equal("O XML enviado nao e uma NF-e/NFC-e.", refused.GetProperty("errors")[0].GetProperty("message").GetString());
    }

    [Fact]
    public async Task The_sped_file_holds_the_records_of_the_period_documents()
    {
        var client = await api.AdminClientAsync();
        var profileId = await NewProfile(client);
        // One February note, so the February period holds exactly one document for this profile.
        await Import(client, profileId, NfeXml("35230212345678000190550010000004561000004567", "2023-02-10"), "fev.xml", HttpStatusCode.Created);
        // The same inclusive February bounds are used for both the preview and the batch.
        var period = ApiFixture.Json(new { fiscalIntegrationProfileId = profileId, periodStart = "2023-02-01", periodEnd = "2023-02-28" });

        var preview = await Post(client, "/api/fiscal/sped-fiscal/preview", period, HttpStatusCode.OK);
        Assert.Equal(1, preview.GetProperty("documentCount").GetInt32());
        // 18 is the note's ICMS total: 4.50 on the first item plus 13.50 on the second.
        Assert.Equal(18m, preview.GetProperty("icmsDebitAmount").GetDecimal());

        var batch = await Post(client, "/api/fiscal/sped-fiscal/batches", period, HttpStatusCode.Created);
        // The period key is the year followed by the month of the period start.
        Assert.Equal("202302", batch.GetProperty("periodKey").GetString());
        var file = await client.GetAsync($"/api/fiscal/sped-fiscal/batches/{batch.GetProperty("id").GetInt64()}/download");
        Assert.Equal(HttpStatusCode.OK, file.StatusCode);
        // The file uses CRLF line endings, so splitting on \r\n gives one entry per record.
        var lines = (await file.Content.ReadAsStringAsync()).Split("\r\n");
        // The opening record holds the period start and end written as day, month, year, followed
        // by the name the file is produced under.
        Assert.StartsWith("|0000|020|0|01022023|28022023|BELNERO|", lines[0]);
        // The C100 document record carries the client's tax id from dest, model 55, series 1, note
        // number 123 and the full access key.
        Assert.Contains(lines, x => x.StartsWith("|C100|1|0|P98765432000110|55|00|1|123|35230212345678000190550010000004561000004567|"));
        // Two C170 item records, one for each det element of the note.
        Assert.Equal(2, lines.Count(x => x.StartsWith("|C170|")));
        // E110 carries the 18 of ICMS debit shown in the preview. The lines are joined again so
        // one substring check covers every record.
        Assert.Contains("|E110|18|", string.Join("\n", lines));

        // Two March notes with different keys but the same client.
        await Import(client, profileId, NfeXml("35230312345678000190550010000001231000001231", "2023-03-10"), "mar1.xml", HttpStatusCode.Created);
        await Import(client, profileId, NfeXml("35230312345678000190550010000001241000001242", "2023-03-20"), "mar2.xml", HttpStatusCode.Created);
        var march = await Post(client, "/api/fiscal/sped-fiscal/batches", ApiFixture.Json(new { fiscalIntegrationProfileId = profileId, periodStart = "2023-03-01", periodEnd = "2023-03-31" }), HttpStatusCode.Created);
        var marchLines = (await client.GetStringAsync($"/api/fiscal/sped-fiscal/batches/{march.GetProperty("id").GetInt64()}/download")).Split("\r\n");
        // Both March notes name the same dest party, so the participant record 0150 must appear
        // once, not once per document.
        Assert.Single(marchLines, x => x.StartsWith("|0150|"));
    }
}
