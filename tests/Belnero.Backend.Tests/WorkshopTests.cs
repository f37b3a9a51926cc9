/*
 * Drives the workshop module with an admin client. Cost settings, price tables, customers,
 * vehicles, mechanics and services are saved and updated, and a CSV import of services is checked
 * row by row. Quotes are priced from the cost settings and a price table, and a quote's public
 * approval link is used without a token. Post is the shared request helper. In the quote test, the
 * estimated cost uses the cost per hour from the settings posted just before it.
 */
using System.Net;
using System.Text.Json;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class WorkshopTests(ApiFixture api)
{
    private static async Task<JsonElement> Post(HttpClient client, string url, object body, HttpStatusCode expected)
    {
        var response = await client.PostAsync(url, ApiFixture.Json(body));
        var json = await ApiFixture.ReadJson(response);
        // Every response, error responses included, is parsed as JSON before the check. The
        // failure message carries the status and the body.
        Assert.True(response.StatusCode == expected, $"{response.StatusCode}: {json}");
        return json;
    }

    private static long Id(JsonElement json) => json.GetProperty("id").GetInt64();

    private static async Task<long> CustomerAsync(HttpClient client, string name) =>
        Id(await Post(client, "/api/workshop/customers", new { name, type = "Individual" }, HttpStatusCode.Created));

    /// <summary>
    /// Builds one service line of quantity 1. The quote test prices it as hours times the price
    /// table's hourly rate.
    /// </summary>
    private static object ServiceLine(decimal hours) => new { itemType = "Service", description = "Revisao", quantity = 1, standardHours = hours };

    [Fact]
    public async Task Records_are_created_updated_and_shown_on_the_board()
    {
        var client = await api.AdminClientAsync();
        var settings = new { technicianCount = 2, workingDaysPerMonth = 20, hoursPerDay = 8, productivityPercent = 80, fixedCosts = 5000, desiredMarginPercent = 20 };
        await Post(client, "/api/workshop/cost-settings", settings, HttpStatusCode.OK);
        // Saving the same settings again still answers 200. Productive hours are 2 technicians ×
        // 20 days × 8 h × 80% = 256.
        var saved = await Post(client, "/api/workshop/cost-settings", settings, HttpStatusCode.OK);
        Assert.Equal(256m, saved.GetProperty("productiveHours").GetDecimal());

        var tableId = Id(await Post(client, "/api/workshop/price-tables", new { name = "Balcao", segment = "Automoveis", hourlyRate = 150 }, HttpStatusCode.Created));
        await Post(client, "/api/workshop/price-tables", new { id = tableId, name = "Balcao 2", segment = "Automoveis", hourlyRate = 160 }, HttpStatusCode.OK);
        var customerId = await CustomerAsync(client, "Joao Lima");
        await Post(client, "/api/workshop/customers", new { id = customerId, name = "Joao Lima", type = "Individual", email = "JOAO@MAIL.EXAMPLE" }, HttpStatusCode.OK);
        var vehicle = new { customerId, plate = "abc-1d23", brand = "Fiat", model = "Uno", segment = "Automoveis" };
        var vehicleId = Id(await Post(client, "/api/workshop/vehicles", vehicle, HttpStatusCode.Created));
        // The plate posted as abc-1d23 comes back as ABC1D23, upper-cased with the hyphen removed.
        Assert.Equal("ABC1D23", (await Post(client, "/api/workshop/vehicles", new { id = vehicleId, vehicle.customerId, vehicle.plate, vehicle.brand, model = "Mobi", vehicle.segment }, HttpStatusCode.OK)).GetProperty("plate").GetString());
        var mechanicId = Id(await Post(client, "/api/workshop/mechanics", new { name = "Carlos", commissionPercent = 10, productivityTargetPercent = 80 }, HttpStatusCode.Created));
        await Post(client, "/api/workshop/mechanics", new { id = mechanicId, name = "Carlos Souza", commissionPercent = 12, productivityTargetPercent = 80 }, HttpStatusCode.OK);
        var service = new { code = "rev-01", name = "Revisao", category = "Mecanica", segment = "Automoveis", complexity = "Normal", source = "Propria", standardHours = 1.5 };
        var serviceId = Id(await Post(client, "/api/workshop/services", service, HttpStatusCode.Created));
        await Post(client, "/api/workshop/services", new { id = serviceId, service.code, name = "Revisao completa", service.category, service.segment, service.complexity, service.source, standardHours = 2 }, HttpStatusCode.OK);

        var board = await ApiFixture.ReadJson(await client.GetAsync("/api/workshop"));
        Assert.Equal(5000m, board.GetProperty("settings").GetProperty("fixedCosts").GetDecimal());
        // Each saved record must appear by id in its board list.
        foreach (var (list, id) in new[] { ("priceTables", tableId), ("customers", customerId), ("vehicles", vehicleId), ("mechanics", mechanicId), ("services", serviceId) })
            Assert.Contains(board.GetProperty(list).EnumerateArray(), x => Id(x) == id);
    }

    [Fact]
    public async Task Service_import_reports_the_row_it_rejects()
    {
        var client = await api.AdminClientAsync();
        var csv = "codigo;nome;categoria;segmento;marca;modelo;horas\nimp-1;Troca de oleo;Mecanica;Automoveis;;;0,5\nimp-2;Alinhamento;Suspensao;Automoveis;Fiat;;0.75\nimp-3;Sem horas;Mecanica;Automoveis;;;";
        var result = await Post(client, "/api/workshop/services/import", new { csvContent = csv }, HttpStatusCode.OK);
        Assert.Equal(2, result.GetProperty("imported").GetInt32());
        Assert.Equal(1, result.GetProperty("rejected").GetInt32());
        Assert.Equal("Linha 4: formato invalido.", Assert.Single(result.GetProperty("errors").EnumerateArray()).GetString());
        var board = await ApiFixture.ReadJson(await client.GetAsync("/api/workshop"));
        // Codes are stored in upper case, so imp-2 is looked up as IMP-2, and its 0.75 is read as
        // hours.
        Assert.Equal(0.75m, board.GetProperty("services").EnumerateArray().Single(x => x.GetProperty("code").GetString() == "IMP-2").GetProperty("standardHours").GetDecimal());
    }

    [Fact]
    public async Task Quote_totals_follow_cost_settings_and_approval_raises_a_receivable()
    {
        var client = await api.AdminClientAsync();
        var settings = await Post(client, "/api/workshop/cost-settings", new { technicianCount = 1, workingDaysPerMonth = 22, hoursPerDay = 8, productivityPercent = 75, fixedCosts = 10000, taxPercent = 10, desiredMarginPercent = 20 }, HttpStatusCode.OK);
        // Productive hours are 1 × 22 × 8 × 75% = 132, so the cost per hour is 10000 / 132 =
        // 75.7575…, rounded to 75.76.
        Assert.Equal(75.76m, settings.GetProperty("costPerHour").GetDecimal());
        // This matches the cost per hour divided by 1 − 10% tax − 20% margin: 75.76 / 0.7 ≈
        // 108.23.
        Assert.Equal(108.23m, settings.GetProperty("suggestedHourlyRate").GetDecimal());

        var customerId = await CustomerAsync(client, "Maria Alves");
        var priceTableId = Id(await Post(client, "/api/workshop/price-tables", new { name = "Frota", segment = "Automoveis", hourlyRate = 120, partsMarkupPercent = 40 }, HttpStatusCode.Created));
        var part = new { itemType = "Part", description = "Filtro", quantity = 2, unitCost = 100 };
        var quote = await Post(client, "/api/workshop/quotes", new { customerId, priceTableId, validUntil = DateTime.UtcNow.AddDays(10), status = "Sent", discountAmount = 20, generateReceivable = true, lines = new[] { ServiceLine(2), part } }, HttpStatusCode.Created);
        // 2 standard hours × the table's 120 hourly rate = 240.
        Assert.Equal(240m, quote.GetProperty("servicesAmount").GetDecimal());
        // The parts cost 2 × 100 = 200, plus the table's 40% markup, which gives 280.
        Assert.Equal(280m, quote.GetProperty("partsAmount").GetDecimal());
        // 240 + 280 − the 20 discount = 500.
        Assert.Equal(500m, quote.GetProperty("totalAmount").GetDecimal());
        // Labour at cost is 2 h × 75.76 = 151.52; adding 200 for the parts at cost gives 351.52.
        Assert.Equal(351.52m, quote.GetProperty("estimatedCost").GetDecimal());

        var quoteId = Id(quote);
        // The status is sent in lower case and comes back as Approved, so it is matched without
        // regard to case.
        Assert.Equal("Approved", (await Post(client, "/api/workshop/quotes/status", new { quoteId, status = "approved" }, HttpStatusCode.OK)).GetProperty("status").GetString());
        Assert.Equal("Completed", (await Post(client, "/api/workshop/quotes/status", new { quoteId, status = "Completed" }, HttpStatusCode.OK)).GetProperty("status").GetString());
        var finance = await ApiFixture.ReadJson(await client.GetAsync("/api/finance"));
        // Exactly one receivable must point back to this quote, and its amount is the quote's 500
        // total.
        var receivable = Assert.Single(finance.GetProperty("receivables").EnumerateArray(), x => x.GetProperty("sourceType").GetString() == "WorkshopQuote" && x.GetProperty("sourceId").GetInt64() == quoteId);
        Assert.Equal(500m, receivable.GetProperty("totalAmount").GetDecimal());
        // After Completed, a move to Closed is refused with 422.
        await Post(client, "/api/workshop/quotes/status", new { quoteId, status = "Closed" }, HttpStatusCode.UnprocessableEntity);
    }

    [Fact]
    public async Task Public_link_shows_the_quote_and_takes_the_customer_decision()
    {
        var client = await api.AdminClientAsync();
        var customerId = await CustomerAsync(client, "Pedro Costa");
        var quote = await Post(client, "/api/workshop/quotes", new { customerId, validUntil = DateTime.UtcNow.AddDays(10), status = "Sent", lines = new[] { ServiceLine(1) } }, HttpStatusCode.Created);
        // The public link is keyed by the quote's approvalToken GUID, not by its numeric id.
        var link = $"/api/workshop/public/{quote.GetProperty("approvalToken").GetGuid()}";

        // The public routes are called with a client that sends no token.
        var anonymous = api.Anonymous();
        var shown = await ApiFixture.ReadJson(await anonymous.GetAsync(link));
        Assert.Equal(quote.GetProperty("quoteNumber").GetString(), shown.GetProperty("quoteNumber").GetString());
        var decided = await Post(anonymous, link + "/decision", new { approved = false, customerName = "Pedro" }, HttpStatusCode.OK);
        Assert.Equal("Rejected", decided.GetProperty("status").GetString());
        // Once the quote is rejected, a further decision on it answers 409 Conflict.
        await Post(anonymous, link + "/decision", new { approved = true }, HttpStatusCode.Conflict);
        // A random GUID matches no quote and gives 404.
        Assert.Equal(HttpStatusCode.NotFound, (await anonymous.GetAsync($"/api/workshop/public/{Guid.NewGuid()}")).StatusCode);
    }
}
