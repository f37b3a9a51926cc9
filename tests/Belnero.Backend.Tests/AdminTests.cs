/*
 * Drives the administrative HTTP API end to end: menus, menu icon uploads, products, jobs,
 * companies and per-company module subscriptions. Each test takes an authenticated admin client
 * from the shared ApiFixture and runs a create, read, update and delete sequence through Send.
 * Send asserts the status code and hands back the parsed JSON, so later steps can take ids and
 * fields from earlier answers. Values that must not clash between runs, such as job codes and
 * registration emails, are built from a new GUID. The checkout test changes the admin's current
 * company and puts it back in a finally block.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text.Json;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class AdminTests(ApiFixture api)
{
    /// <summary>
    /// The request gets a JSON body only when body is non-null, so GET and DELETE calls go out with
    /// no content. The body is read before the status check so that the failure message can show
    /// the method, the URL, the actual status and what the server answered.
    /// </summary>
    private static async Task<JsonElement> Send(HttpClient client, HttpMethod method, string url, object? body, HttpStatusCode expected)
    {
        using var request = new HttpRequestMessage(method, url) { Content = body is null ? null : ApiFixture.Json(body) };
        var response = await client.SendAsync(request);
        var json = await ApiFixture.ReadJson(response);
        Assert.True(response.StatusCode == expected, $"{method} {url}: {response.StatusCode} {json}");
        return json;
    }

    /// <summary>
    /// Reads the "id" property as a 64-bit integer. GetProperty throws when the property is absent,
    /// which fails the calling test at that point.
    /// </summary>
    private static long Id(JsonElement json) => json.GetProperty("id").GetInt64();

    /// <summary>
    /// Posts a single multipart part named "iconFile" that carries the given file name and declared
    /// media type. The PNG and SVG cases differ only in these values and in the bytes.
    /// </summary>
    private static async Task<JsonElement> Upload(HttpClient client, string fileName, byte[] content, string type, HttpStatusCode expected)
    {
        var file = new ByteArrayContent(content);
        file.Headers.ContentType = new MediaTypeHeaderValue(type);
        var response = await client.PostAsync("/api/Menu/upload-icon", new MultipartFormDataContent { { file, "iconFile", fileName } });
        var json = await ApiFixture.ReadJson(response);
        Assert.True(response.StatusCode == expected, $"{fileName}: {response.StatusCode} {json}");
        return json;
    }

    /// <summary>
    /// Encodes a blank size-by-size RGBA image as PNG. Only the dimensions matter to the icon test:
    /// 96 is accepted and 128 is refused.
    /// </summary>
    private static byte[] Png(int size)
    {
        using var image = new Image<Rgba32>(size, size);
        using var stream = new MemoryStream();
        image.SaveAsPng(stream);
        return stream.ToArray();
    }

    [Fact]
    public async Task Menus_are_created_read_updated_and_deleted()
    {
        var client = await api.AdminClientAsync();
        var id = Id(await Send(client, HttpMethod.Post, "/api/Menu", new { name = "Relatorios", icon = "/icons/menu/relatorios.svg", order = 90 }, HttpStatusCode.Created));
        // The new id must appear in the full menu list, not only through the single-item GET.
        Assert.Contains((await Send(client, HttpMethod.Get, "/api/Menu", null, HttpStatusCode.OK)).EnumerateArray(), menu => Id(menu) == id);

        await Send(client, HttpMethod.Put, $"/api/Menu/{id}", new { name = "Relatorios gerais", icon = "/icons/menu/relatorios.svg", order = 91 }, HttpStatusCode.OK);
        var menu = await Send(client, HttpMethod.Get, $"/api/Menu/{id}", null, HttpStatusCode.OK);
        // Comparing a tuple checks the new name and the new order in one assertion.
        Assert.Equal(("Relatorios gerais", 91), (menu.GetProperty("name").GetString(), menu.GetProperty("order").GetInt32()));

        // The GUID in "N" format gives 32 hex digits, so every run registers an address that was
        // not used before.
        var email = $"user.{Guid.NewGuid():N}@mail.example";
        await Send(api.Anonymous(), HttpMethod.Post, "/api/User/register", new { name = "Eva Usuaria", email, password = "Eva@123456", confirmPassword = "Eva@123456" }, HttpStatusCode.Created);
        var user = await api.LoginAsync(email, "Eva@123456");
        // An ordinary registered user gets 403 on both create and delete. Because of this, the
        // menu still exists for the admin delete that follows.
        await Send(user, HttpMethod.Post, "/api/Menu", new { name = "Outro", order = 92 }, HttpStatusCode.Forbidden);
        await Send(user, HttpMethod.Delete, $"/api/Menu/{id}", null, HttpStatusCode.Forbidden);

        await Send(client, HttpMethod.Delete, $"/api/Menu/{id}", null, HttpStatusCode.NoContent);
        // After the 204 delete, a read of the same id must answer 404.
        await Send(client, HttpMethod.Get, $"/api/Menu/{id}", null, HttpStatusCode.NotFound);
    }

    [Fact]
    public async Task Menu_icons_are_served_after_upload_and_a_png_of_another_size_is_refused()
    {
        var client = await api.AdminClientAsync();
        // Each tuple holds a file name, its raw bytes and its media type. The SVG bytes come from
        // a UTF-8 string literal.
        foreach (var (name, content, type) in new[] { ("icon.png", Png(96), "image/png"), ("icon.svg", "<svg xmlns=\"http://www.w3.org/2000/svg\"/>"u8.ToArray(), "image/svg+xml") })
        {
            var path = (await Upload(client, name, content, type, HttpStatusCode.OK)).GetProperty("iconPath").GetString();
            Assert.StartsWith("/icons/menu/", path);
            // The icon is fetched with an anonymous client, so a served icon needs no login. The
            // bytes must match the upload exactly.
            var served = await api.Anonymous().GetAsync(path);
            Assert.Equal(HttpStatusCode.OK, served.StatusCode);
            Assert.Equal(content, await served.Content.ReadAsByteArrayAsync());
        }

        // The same upload path at 128x128 must be rejected with 422. Its first error message must
        // mention the accepted 96x96 size.
        var refused = await Upload(client, "big.png", Png(128), "image/png", HttpStatusCode.UnprocessableEntity);
        Assert.Contains("96x96", refused.GetProperty("errors")[0].GetProperty("message").GetString());
    }

    [Fact]
    public async Task Products_are_registered_and_listed()
    {
        var client = await api.AdminClientAsync();
        // The product routes have no "/api" prefix, unlike the menu and job routes.
        var product = await Send(client, HttpMethod.Post, "/Product/register", new { name = "Filtro de oleo", description = "Filtro", barCode = "7890000000017" }, HttpStatusCode.Created);
        var identifier = product.GetProperty("productIdentifier").GetString();
        // A page size of 2000 lets the new product appear on the first page even when earlier
        // tests have added many products.
        var list = await Send(client, HttpMethod.Get, "/Product/list?pageSize=2000", null, HttpStatusCode.OK);
        Assert.Contains(list.EnumerateArray(), item => item.GetProperty("productIdentifier").GetString() == identifier);
        // The casts give the anonymous type nullable string members, so null description and
        // barcode are sent as JSON null. Registration must still answer Created.
        await Send(client, HttpMethod.Post, "/Product/register", new { name = "Vela", description = (string?)null, barCode = (string?)null }, HttpStatusCode.Created);
    }

    [Fact]
    public async Task Jobs_are_created_read_updated_and_a_duplicate_code_is_refused()
    {
        var client = await api.AdminClientAsync();
        // "ANL-" plus 32 hex digits, cut to 12 characters, leaves "ANL-" and the first 8 hex
        // digits of the GUID.
        var code = $"ANL-{Guid.NewGuid():N}"[..12];
        var id = Id(await Send(client, HttpMethod.Post, "/api/Job", new { name = "Analista", code, department = "TI" }, HttpStatusCode.Created));
        // The update goes to the collection route and carries the id in the body. This call also
        // sets the salary range.
        await Send(client, HttpMethod.Put, "/api/Job", new { id, name = "Analista senior", code, department = "TI", minSalary = 5000, maxSalary = 8000 }, HttpStatusCode.OK);

        var job = await Send(client, HttpMethod.Get, $"/api/Job/{id}", null, HttpStatusCode.OK);
        // The expected maximum salary is written as 8000m so that it compares equal to the decimal
        // read from JSON.
        Assert.Equal(("Analista senior", 8000m), (job.GetProperty("name").GetString(), job.GetProperty("maxSalary").GetDecimal()));
        Assert.Contains((await Send(client, HttpMethod.Get, "/api/Job", null, HttpStatusCode.OK)).EnumerateArray(), item => Id(item) == id);

        // Reusing the same code must give 422, and the first error must be keyed "Code".
        var duplicate = await Send(client, HttpMethod.Post, "/api/Job", new { name = "Outro", code }, HttpStatusCode.UnprocessableEntity);
        Assert.Equal("Code", duplicate.GetProperty("errors")[0].GetProperty("key").GetString());
    }

    [Fact]
    public async Task Companies_are_created_read_updated_provisioned_and_deleted()
    {
        var client = await api.AdminClientAsync();
        var id = Id(await Send(client, HttpMethod.Post, "/api/Admin/company/create", new { corporateName = "Oficina Alfa LTDA", tradeName = "Oficina Alfa", document = new { type = "CNPJ", number = "45.997.418/0001-53" } }, HttpStatusCode.Created));
        // A second company with the same CNPJ number is refused, and the first error carries this
        // fixed message.
        var duplicate = await Send(client, HttpMethod.Post, "/api/Admin/company/create", new { corporateName = "Oficina Alfa Filial", tradeName = "Alfa Filial", document = new { type = "CNPJ", number = "45.997.418/0001-53" } }, HttpStatusCode.UnprocessableEntity);
        Assert.Equal("Ja existe uma empresa com esse documento.", duplicate.GetProperty("errors")[0].GetProperty("message").GetString());
        // This request names owner job 999999. It is posted once without checking the answer.
        var retried = new { corporateName = "Delta LTDA", tradeName = "Delta", document = new { type = "CNPJ", number = "11.444.777/0001-61" }, owner = new { jobId = 999999 } };
        await client.PostAsync("/api/Admin/company/create", ApiFixture.Json(retried));
        // The `with` expression copies the anonymous object and replaces only owner. So the same
        // company data, this time with job 1, must then be created. Whatever the first attempt
        // left behind must not block this one.
        await Send(client, HttpMethod.Post, "/api/Admin/company/create", retried with { owner = new { jobId = 1 } }, HttpStatusCode.Created);
        await Send(client, HttpMethod.Put, "/api/Admin/company/update", new { id, corporateName = "Oficina Alfa LTDA", tradeName = "Alfa Motors" }, HttpStatusCode.OK);
        Assert.Equal("Alfa Motors", (await Send(client, HttpMethod.Get, $"/api/Admin/company/get?companyId={id}", null, HttpStatusCode.OK)).GetProperty("tradeName").GetString());
        Assert.Contains((await Send(client, HttpMethod.Get, "/api/Admin/company/list?pageSize=2000", null, HttpStatusCode.OK)).EnumerateArray(), company => Id(company) == id);

        // The external reference is a new GUID, so the first provision call cannot match an
        // earlier run.
        var provision = new { corporateName = "Beta Servicos SA", tradeName = "Beta", externalReference = Guid.NewGuid().ToString("N"), documentNumber = "11.222.333/0001-81" };
        var provisioned = await Send(client, HttpMethod.Post, "/api/Admin/company/provision", provision, HttpStatusCode.OK);
        // Repeating the provision call with a changed trade name must return the same id with the
        // new name, rather than a second company.
        var again = await Send(client, HttpMethod.Post, "/api/Admin/company/provision", provision with { tradeName = "Beta 2" }, HttpStatusCode.OK);
        Assert.Equal((Id(provisioned), "Beta 2"), (Id(again), again.GetProperty("tradeName").GetString()));

        await Send(client, HttpMethod.Delete, $"/api/Admin/company/{id}", null, HttpStatusCode.NoContent);
        // After the 204 delete, the company must be gone from the list.
        Assert.DoesNotContain((await Send(client, HttpMethod.Get, "/api/Admin/company/list?pageSize=2000", null, HttpStatusCode.OK)).EnumerateArray(), company => Id(company) == id);
    }

    [Fact]
    public async Task Module_checkout_opens_a_module_route_until_its_subscription_is_set_inactive()
    {
        var client = await api.AdminClientAsync();
        // Single fails unless exactly one module has code PRODUCTS. That module must already be
        // subscribed for the admin's current company.
        var products = (await Send(client, HttpMethod.Get, "/api/commercial-modules", null, HttpStatusCode.OK)).EnumerateArray().Single(module => module.GetProperty("code").GetString() == "PRODUCTS");
        Assert.True(products.GetProperty("subscribed").GetBoolean());
        // The admin's current company is saved here so that the finally block can restore it.
        var home = (await Send(client, HttpMethod.Get, "/api/User/profile", null, HttpStatusCode.OK)).GetProperty("currentCompanyId").GetInt64();
        var companyId = Id(await Send(client, HttpMethod.Post, "/api/Admin/company/create", new { corporateName = "Gama Comercio LTDA", tradeName = "Gama" }, HttpStatusCode.Created));
        // The new company has no PRODUCTS subscription. From here on, the product list answers
        // 403.
        await Send(client, HttpMethod.Put, "/api/User/current-company", new { companyId }, HttpStatusCode.OK);
        try
        {
            await Send(client, HttpMethod.Get, "/Product/list", null, HttpStatusCode.Forbidden);
            var checkout = new { billingCycle = "Annual", moduleIds = new[] { Id(products) } };
            // A preview prices the annual checkout for this one module without changing access, as
            // the 403 check after it shows.
            var preview = await Send(client, HttpMethod.Post, "/api/commercial-modules/checkout/preview", checkout, HttpStatusCode.OK);
            var line = preview.GetProperty("items").EnumerateArray().Single(item => item.GetProperty("moduleId").GetInt64() == Id(products));
            Assert.Equal(products.GetProperty("annualPrice").GetDecimal(), line.GetProperty("price").GetDecimal());
            // The preview total must equal the sum of its item prices. For a single module that
            // sum is just its annual price.
            Assert.Equal(preview.GetProperty("items").EnumerateArray().Sum(item => item.GetProperty("price").GetDecimal()), preview.GetProperty("total").GetDecimal());
            await Send(client, HttpMethod.Get, "/Product/list", null, HttpStatusCode.Forbidden);

            // Applying the same checkout opens the product route for the new company.
            await Send(client, HttpMethod.Post, "/api/commercial-modules/checkout/apply", checkout, HttpStatusCode.OK);
            await Send(client, HttpMethod.Get, "/Product/list", null, HttpStatusCode.OK);

            // Setting the subscription inactive reports subscribed false and closes the route
            // again.
            var inactive = await Send(client, HttpMethod.Put, $"/api/commercial-modules/{Id(products)}/subscription", new { active = false }, HttpStatusCode.OK);
            Assert.False(inactive.GetProperty("subscribed").GetBoolean());
            await Send(client, HttpMethod.Get, "/Product/list", null, HttpStatusCode.Forbidden);
        }
        finally
        {
            // Runs even when an assertion fails. The login test in UserTests expects the admin's
            // current company to be the original one.
            await Send(client, HttpMethod.Put, "/api/User/current-company", new { companyId = home }, HttpStatusCode.OK);
        }
    }
}
