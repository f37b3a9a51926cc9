/*
 * Boots the application in-process for integration tests and hands out HTTP clients, either
 * anonymous or carrying a bearer token. The constructor sets process environment variables before
 * any client exists, so the host built on the first CreateClient reads a fresh database name and a
 * matching Redis key prefix. Helpers build JSON bodies and parse replies.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Belnero.Backend.Tests;

/// <summary>
/// Hosts the real Program against a new PostgreSQL database per run and the Redis, SMTP and stand-ins that .ci/run starts.
/// </summary>
public sealed class ApiFixture : WebApplicationFactory<Program>
{
    public const string AdminEmail = "admin@mail.example";
    public const string AdminPassword = "Admin@Test-12345";

    public ApiFixture()
    {
        // The name is 13 fixed characters, 14 timestamp digits, an underscore and 32 Guid hex
        // digits, which makes 60. [..48] keeps 48 characters, leaving 20 Guid digits to tell runs
        // apart.
        var database = $"belnero_test_{DateTime.UtcNow:yyyyMMddHHmmss}_{Guid.NewGuid():N}"[..48];
        Environment.SetEnvironmentVariable("ConnectionStrings__Connection",
            $"Host=127.0.0.1;Port=5432;Database={database};Username=postgres;Password=postgres");
        Environment.SetEnvironmentVariable("Cryptography__PasswordSalt", "test-salt");
        // AdminClientAsync later logs in with this same constant, so the value handed to the app
        // and the one used to log in stay equal.
        Environment.SetEnvironmentVariable("BELNERO_DEMO_ADMIN_PASSWORD", AdminPassword);
        Environment.SetEnvironmentVariable("Settings__Redis__KeyPrefix", $"{database}:");
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder) => builder.UseEnvironment("Development");

    public HttpClient Anonymous() => CreateClient();

    public async Task<HttpClient> LoginAsync(string email, string password)
    {
        var client = CreateClient();
        var response = await client.PostAsync("/api/Login", Json(new { email, password }));
        var body = await ReadJson(response);
        Assert.True(response.IsSuccessStatusCode, body.ToString());
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", body.GetProperty("token").GetString());
        return client;
    }

    public Task<HttpClient> AdminClientAsync() => LoginAsync(AdminEmail, AdminPassword);

    public static StringContent Json(object body) =>
        new(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");

    public static async Task<JsonElement> ReadJson(HttpResponseMessage response)
    {
        var text = await response.Content.ReadAsStringAsync();
        // An empty or whitespace body yields default(JsonElement) instead of a parse error, and a
        // later GetProperty on that value throws.
        return string.IsNullOrWhiteSpace(text) ? default : JsonSerializer.Deserialize<JsonElement>(text);
    }
}

/// <summary>
/// Every test class in the "api" collection shares one ApiFixture, and xUnit runs those classes one
/// after another against the same database.
/// </summary>
[CollectionDefinition("api")]
public sealed class ApiCollection : ICollectionFixture<ApiFixture>;
