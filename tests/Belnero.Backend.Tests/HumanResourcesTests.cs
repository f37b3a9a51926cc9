/*
 * Tests the HR API for employees, leave requests, documents and benefits through an admin client.
 * Send works with any HTTP method, so PUT updates can be checked too. Send and NewEmployee are
 * internal so that OnboardingTests can reuse them. Each test creates its own employee and finds
 * its records in list responses by id or by user identifier.
 */
using System.Net;
using System.Text.Json;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class HumanResourcesTests(ApiFixture api)
{
    /// <summary>
    /// Sends a JSON body with any method and asserts the expected status, putting the response body
    /// in the failure message.
    /// </summary>
    internal static async Task<JsonElement> Send(HttpClient client, HttpMethod method, string url, object body, HttpStatusCode expected)
    {
        var response = await client.SendAsync(new HttpRequestMessage(method, url) { Content = ApiFixture.Json(body) });
        var json = await ApiFixture.ReadJson(response);
        Assert.True(response.StatusCode == expected, $"{response.StatusCode}: {json}");
        return json;
    }

    /// <summary>
    /// Registers an employee and returns the userIdentifier string that the other HR endpoints are
    /// keyed on. The email is a fresh Guid in N format (32 hex digits, no hyphens), so repeated
    /// calls never hit the duplicate-email refusal. jobId defaults to 5; callers pass another value
    /// to test a job change.
    /// </summary>
    internal static async Task<string> NewEmployee(HttpClient client, string name, long jobId = 5) =>
        (await Send(client, HttpMethod.Post, "/api/hr/employees",
            new { name, email = $"{Guid.NewGuid():N}@mail.example", jobId, agreedSalary = 4000, employeeNumber = "E-1" }, HttpStatusCode.Created))
        .GetProperty("userIdentifier").GetString()!;

    [Fact]
    public async Task Employees_are_registered_listed_read_and_updated()
    {
        var client = await api.AdminClientAsync();
        var first = await NewEmployee(client, "Bruna Teixeira");
        var second = await NewEmployee(client, "Caio Mendes", 13);

        // A large page size keeps both new employees on the single page read, since employees
        // build up in the collection across tests.
        var list = await ApiFixture.ReadJson(await client.GetAsync("/api/hr/employees?active=true&pageSize=500"));
        var ids = list.EnumerateArray().Select(x => x.GetProperty("userIdentifier").GetString()).ToList();
        Assert.Contains(first, ids);
        Assert.Contains(second, ids);

        var employee = await ApiFixture.ReadJson(await client.GetAsync($"/api/hr/employees/{first}"));
        // Read by user identifier; the job is the default 5 set by NewEmployee.
        Assert.Equal(5, employee.GetProperty("jobId").GetInt64());

        // PUT carries the full record, so the email read back is sent again unchanged while the
        // job, name, salary and location change.
        var updated = await Send(client, HttpMethod.Put, "/api/hr/employees",
            new { userIdentifier = first, name = "Bruna T. Souza", email = employee.GetProperty("email").GetString(), jobId = 13, agreedSalary = 5200, workLocation = "Remoto" }, HttpStatusCode.OK);
        Assert.Equal(13, updated.GetProperty("jobId").GetInt64());
        Assert.Equal("Bruna T. Souza", updated.GetProperty("name").GetString());
    }

    [Fact]
    public async Task An_email_already_taken_is_refused()
    {
        var client = await api.AdminClientAsync();
        // The admin's own email is already registered, so this post must get 422.
        var error = await Send(client, HttpMethod.Post, "/api/hr/employees", new { name = "Outro Admin", email = ApiFixture.AdminEmail }, HttpStatusCode.UnprocessableEntity);
        Assert.Equal("Já existe um usuário com este e-mail.", error.GetProperty("errors")[0].GetProperty("message").GetString());
    }

    [Fact]
    public async Task Leave_request_is_saved_approved_and_listed()
    {
        var client = await api.AdminClientAsync();
        var userIdentifier = await NewEmployee(client, "Davi Lopes");
        var leave = new { userIdentifier, leaveType = "Vacation", startDate = "2026-07-01T00:00:00Z", endDate = "2026-07-10T00:00:00Z", businessDays = 8 };
        var id = (await Send(client, HttpMethod.Post, "/api/hr/leaves", leave, HttpStatusCode.Created)).GetProperty("id").GetInt64();
        // Posting the same leave again with its id and an Approved status updates it; a non-null
        // reviewedAt shows that the approval was recorded.
        var approved = await Send(client, HttpMethod.Post, "/api/hr/leaves", new { id, leave.userIdentifier, leave.leaveType, leave.startDate, leave.endDate, leave.businessDays, status = "Approved" }, HttpStatusCode.OK);
        Assert.NotEqual(JsonValueKind.Null, approved.GetProperty("reviewedAt").ValueKind);

        var list = await ApiFixture.ReadJson(await client.GetAsync("/api/hr/leaves"));
        Assert.Equal("Approved", list.EnumerateArray().Single(x => x.GetProperty("id").GetInt64() == id).GetProperty("status").GetString());
    }

    [Fact]
    public async Task Document_is_saved_and_listed()
    {
        var client = await api.AdminClientAsync();
        var userIdentifier = await NewEmployee(client, "Elisa Prado");
        var id = (await Send(client, HttpMethod.Post, "/api/hr/documents", new { userIdentifier, category = "Identidade", title = "RG", isRequired = true }, HttpStatusCode.Created)).GetProperty("id").GetInt64();

        var list = await ApiFixture.ReadJson(await client.GetAsync("/api/hr/documents"));
        // The listing adds the employee's name to each document.
        Assert.Equal("Elisa Prado", list.EnumerateArray().Single(x => x.GetProperty("id").GetInt64() == id).GetProperty("employeeName").GetString());
    }

    [Fact]
    public async Task Benefit_is_saved_and_listed()
    {
        var client = await api.AdminClientAsync();
        var userIdentifier = await NewEmployee(client, "Fabio Reis");
        var id = (await Send(client, HttpMethod.Post, "/api/hr/benefits",
            new { userIdentifier, benefitType = "Health", provider = "Saude Mais", planName = "Basico", effectiveDate = "2026-01-01T00:00:00Z", employerCost = 300, employeeCost = 50 }, HttpStatusCode.Created)).GetProperty("id").GetInt64();

        var list = await ApiFixture.ReadJson(await client.GetAsync("/api/hr/benefits"));
        // The employer cost comes back as the decimal 300 that was sent.
        Assert.Equal(300m, list.EnumerateArray().Single(x => x.GetProperty("id").GetInt64() == id).GetProperty("employerCost").GetDecimal());
    }
}
