/*
 * Integration tests for the commercial and finance endpoints, run as the admin against the shared
 * database. The create-or-update endpoints answer 201 for a body without an id and 200 when the
 * body carries an existing id. Other tests write to the same database, so each test creates its
 * own records and finds them on the GET boards by id. The expected amounts and statuses trace line
 * totals and payments through receivables and payables.
 */
using System.Net;
using System.Text.Json;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class CommercialFinanceTests(ApiFixture api)
{
    /// <summary>
    /// Sends the body as JSON and asserts the exact status. The failure message holds the status
    /// and the parsed body, so a failed call shows the server's reply.
    /// </summary>
    private static async Task<JsonElement> Post(HttpClient client, string url, object body, HttpStatusCode expected)
    {
        var response = await client.PostAsync(url, ApiFixture.Json(body));
        var json = await ApiFixture.ReadJson(response);
        Assert.True(response.StatusCode == expected, $"{response.StatusCode}: {json}");
        return json;
    }

    /// <summary>
    /// True when any element of the named array has the given id. GetProperty throws if the list is
    /// missing or an element lacks an id.
    /// </summary>
    private static bool Has(JsonElement board, string list, long id) =>
        board.GetProperty(list).EnumerateArray().Any(x => x.GetProperty("id").GetInt64() == id);

    [Fact]
    public async Task Commercial_records_are_created_updated_and_shown_on_the_board()
    {
        var client = await api.AdminClientAsync();
        var customer = await Post(client, "/api/commercial/customers", new { name = "Padaria Sol" }, HttpStatusCode.Created);
        var customerId = customer.GetProperty("id").GetInt64();
        // No number was sent, so one is expected to be assigned with the CLI- prefix.
        Assert.StartsWith("CLI-", customer.GetProperty("customerNumber").GetString());
        // Posting again with the returned id updates the same customer and answers 200 instead of
        // 201.
        customer = await Post(client, "/api/commercial/customers", new { id = customerId, name = "Padaria Sol Ltda", document = "12345678000190" }, HttpStatusCode.OK);
        Assert.Equal("Padaria Sol Ltda", customer.GetProperty("name").GetString());

        var contactId = (await Post(client, "/api/commercial/contacts", new { customerId, name = "Ana" }, HttpStatusCode.Created)).GetProperty("id").GetInt64();
        await Post(client, "/api/commercial/contacts", new { id = contactId, customerId, name = "Ana Souza", isPrimary = true }, HttpStatusCode.OK);
        var opportunityId = (await Post(client, "/api/commercial/opportunities", new { customerId, contactId, title = "Forno novo", estimatedAmount = 5000 }, HttpStatusCode.Created)).GetProperty("id").GetInt64();
        // Moving the opportunity to stage Won is expected to fill closedAt.
        var won = await Post(client, "/api/commercial/opportunities", new { id = opportunityId, customerId, title = "Forno novo", stage = "Won", probability = 100 }, HttpStatusCode.OK);
        Assert.NotEqual(JsonValueKind.Null, won.GetProperty("closedAt").ValueKind);
        var orderId = (await Post(client, "/api/commercial/service-orders", new { customerId, contactId, opportunityId, title = "Instalar forno" }, HttpStatusCode.Created)).GetProperty("id").GetInt64();
        // In the same way, status Completed is expected to fill completedAt on the order.
        var order = await Post(client, "/api/commercial/service-orders", new { id = orderId, customerId, title = "Instalar forno", status = "Completed" }, HttpStatusCode.OK);
        Assert.NotEqual(JsonValueKind.Null, order.GetProperty("completedAt").ValueKind);

        var board = await ApiFixture.ReadJson(await client.GetAsync("/api/commercial"));
        // Each record is found by id rather than by count, because other tests add rows to the
        // same database.
        Assert.True(Has(board, "customers", customerId) && Has(board, "contacts", contactId));
        Assert.True(Has(board, "opportunities", opportunityId) && Has(board, "serviceOrders", orderId));
    }

    [Fact]
    public async Task A_billed_service_order_raises_one_receivable_that_follows_its_amount()
    {
        var client = await api.AdminClientAsync();
        var customerId = (await Post(client, "/api/commercial/customers", new { name = "Oficina Lua", document = "98765432000110" }, HttpStatusCode.Created)).GetProperty("id").GetInt64();
        // Because generateReceivable is true, the create reply carries financialReceivableId for
        // the linked receivable.
        var order = await Post(client, "/api/commercial/service-orders", new { customerId, orderNumber = "OS-LUA-1", title = "Manutencao", estimatedAmount = 300, generateReceivable = true }, HttpStatusCode.Created);
        var orderId = order.GetProperty("id").GetInt64();
        var receivableId = order.GetProperty("financialReceivableId").GetInt64();
        // The update repeats generateReceivable and raises actualAmount from 300 to 450.
        await Post(client, "/api/commercial/service-orders", new { id = orderId, customerId, orderNumber = "OS-LUA-1", title = "Manutencao", estimatedAmount = 300, actualAmount = 450, generateReceivable = true }, HttpStatusCode.OK);

        var board = await ApiFixture.ReadJson(await client.GetAsync("/api/finance"));
        // Filtering by sourceId and sourceType keeps only this order's receivables. Assert.Single
        // then proves the update did not raise a second one.
        var receivables = board.GetProperty("receivables").EnumerateArray().Where(x => x.GetProperty("sourceId").GetInt64() == orderId && x.GetProperty("sourceType").GetString() == "CommercialServiceOrder").ToList();
        var receivable = Assert.Single(receivables);
        Assert.Equal(receivableId, receivable.GetProperty("id").GetInt64());
        // The total follows actualAmount, so it is 450 and not the estimated 300.
        Assert.Equal(450m, receivable.GetProperty("totalAmount").GetDecimal());
        Assert.Equal("Oficina Lua", receivable.GetProperty("customerName").GetString());
        Assert.Single(receivable.GetProperty("lines").EnumerateArray());
    }

    [Fact]
    public async Task Finance_items_receivables_payables_and_payments_move_balances_and_statuses()
    {
        var client = await api.AdminClientAsync();
        var item = await Post(client, "/api/finance/service-items", new { code = "CONS-01", name = "Consultoria", unitPrice = 150 }, HttpStatusCode.Created);
        var itemId = item.GetProperty("id").GetInt64();
        // No category was sent, so Service is expected as the default.
        Assert.Equal("Service", item.GetProperty("category").GetString());
        await Post(client, "/api/finance/service-items", new { id = itemId, code = "CONS-01", name = "Consultoria senior", unitPrice = 200 }, HttpStatusCode.OK);

        // The receivable and the payable share this due date, ten days ahead of now.
        var due = DateTime.UtcNow.AddDays(10);
        var receivable = await Post(client, "/api/finance/receivables", new
        {
            customerName = "Cliente A", description = "Projeto", dueDate = due,
            lines = new object[] { new { serviceItemId = itemId, description = "Consultoria", quantity = 2, unitAmount = 200 }, new { description = "Deslocamento", unitAmount = 50.5 } }
        }, HttpStatusCode.Created);
        var receivableId = receivable.GetProperty("id").GetInt64();
        // Traced: the first line gives 2 × 200 = 400. The second line sends no quantity and counts
        // once at 50.5, which makes 450.5.
        Assert.Equal(450.5m, receivable.GetProperty("totalAmount").GetDecimal());
        Assert.Equal("Open", receivable.GetProperty("status").GetString());

        var partial = await Post(client, "/api/finance/payments", new { receivableId, amount = 200 }, HttpStatusCode.OK);
        // Paying 200 leaves 450.5 − 200 = 250.5 open and moves the status to PartiallyPaid.
        Assert.Equal(("PartiallyPaid", 250.5m), (partial.GetProperty("status").GetString(), partial.GetProperty("balanceAmount").GetDecimal()));
        var paid = await Post(client, "/api/finance/payments", new { receivableId, amount = 250.5, method = "Pix" }, HttpStatusCode.OK);
        // Paying the remaining 250.5 brings the balance to 0 and the paid total to 450.5, and sets
        // the status to Paid.
        Assert.Equal(("Paid", 0m, 450.5m), (paid.GetProperty("status").GetString(), paid.GetProperty("balanceAmount").GetDecimal(), paid.GetProperty("paidAmount").GetDecimal()));
        // Both payments are kept on the receivable.
        Assert.Equal(2, paid.GetProperty("payments").GetArrayLength());

        var payable = await Post(client, "/api/finance/payables", new
        {
            vendorName = "Fornecedor B", description = "Material", dueDate = due,
            lines = new object[] { new { description = "Cabos", quantity = 3, unitAmount = 10 }, new { description = "Frete", unitAmount = 20 } }
        }, HttpStatusCode.Created);
        var payableId = payable.GetProperty("id").GetInt64();
        // The update sends a single 4 × 10 line. The reply shows 40 and one line, so the original
        // lines (3 × 10 + 20 = 50) were replaced, not merged.
        var replaced = await Post(client, "/api/finance/payables", new { id = payableId, vendorName = "Fornecedor B", description = "Material", dueDate = due, lines = new[] { new { description = "Cabos", quantity = 4, unitAmount = 10 } } }, HttpStatusCode.OK);
        Assert.Equal((40m, 1), (replaced.GetProperty("totalAmount").GetDecimal(), replaced.GetProperty("lines").GetArrayLength()));
        var payablePaid = await Post(client, "/api/finance/payables/payments", new { payableId, amount = 15 }, HttpStatusCode.OK);
        // Paying 15 of 40 leaves 25 open, hence PartiallyPaid.
        Assert.Equal(("PartiallyPaid", 25m), (payablePaid.GetProperty("status").GetString(), payablePaid.GetProperty("balanceAmount").GetDecimal()));

        var board = await ApiFixture.ReadJson(await client.GetAsync("/api/finance"));
        Assert.True(Has(board, "serviceItems", itemId) && Has(board, "receivables", receivableId) && Has(board, "payables", payableId));
    }

    [Fact]
    public async Task A_payment_without_amount_is_refused_with_its_message()
    {
        var client = await api.AdminClientAsync();
        // Both fields are invalid on purpose: the amount is zero and the receivable id matches
        // nothing.
        var response = await client.PostAsync("/api/finance/payments", ApiFixture.Json(new { receivableId = 0, amount = 0 }));
        var body = await ApiFixture.ReadJson(response);

        Assert.Equal((HttpStatusCode)422, response.StatusCode);
        var messages = body.GetProperty("errors").EnumerateArray().Select(e => e.GetProperty("message").GetString()).ToList();
        // Both messages must appear, so validation reports every failure in one reply instead of
        // stopping at the first.
        Assert.Contains("Valor recebido deve ser maior que zero.", messages);
        Assert.Contains("Conta a receber nao encontrada.", messages);
    }
}
