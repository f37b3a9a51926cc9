/*
 * Checks how the API host behaves at start and at its edges. It covers the migration count in
 * PostgreSQL before and after a second start, the client log file, the JSON body of a 401 and a
 * 422 from request validation. AppliedMigrations reads the count straight from the database named
 * by the ConnectionStrings__Connection environment variable, outside the API.
 */
using System.Net;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class StartTests(ApiFixture api)
{
    private static async Task<long> AppliedMigrations()
    {
        await using var connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("ConnectionStrings__Connection"));
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand("SELECT count(*) FROM version_migration_info", connection);
        // count(*) returns a PostgreSQL bigint, which Npgsql hands back as a long.
        return (long)(await command.ExecuteScalarAsync())!;
    }

    [Fact]
    public async Task A_new_database_gets_every_migration_and_a_second_start_applies_nothing()
    {
        api.Anonymous();
        Assert.Equal(57, await AppliedMigrations());

        // A second factory starts another host on the same database. The 401 shows it answered a
        // request, and the unchanged count of 57 shows its start applied no migration.
        await using var second = new WebApplicationFactory<Program>();
        var response = await second.CreateClient().GetAsync("/api/User/profile");
        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Equal(57, await AppliedMigrations());
    }

    [Fact]
    public async Task Client_log_is_appended_to_the_days_file()
    {
        var response = await api.Anonymous().PostAsync("/api/client-log",
            ApiFixture.Json(new { level = "Warning", message = "client-log-test" }));

        Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
        var contentRoot = api.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath;
        // The log file is named by the current UTC date in yyyyMMdd form, under logs in the
        // content root.
        var file = Path.Combine(contentRoot, "logs", $"frontend-{DateTime.UtcNow:yyyyMMdd}.log");
        Assert.Contains("client-log-test", await File.ReadAllTextAsync(file));
    }

    [Fact]
    public async Task A_protected_route_without_token_answers_401_with_the_json_body()
    {
        var response = await api.Anonymous().GetAsync("/api/User/profile");
        var body = await ApiFixture.ReadJson(response);

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Equal("Token inválido ou ausente.", body.GetProperty("errors")[0].GetProperty("message").GetString());
    }

    [Fact]
    public async Task A_body_that_its_validator_refuses_answers_422()
    {
        // An empty e-mail and password fail validation, and the errors list must include an entry
        // keyed Password.
        var response = await api.Anonymous().PostAsync("/api/Login", ApiFixture.Json(new { email = "", password = "" }));
        var body = await ApiFixture.ReadJson(response);

        Assert.Equal((HttpStatusCode)422, response.StatusCode);
        Assert.Contains(body.GetProperty("errors").EnumerateArray(), e => e.GetProperty("key").GetString() == "Password");
    }
}
