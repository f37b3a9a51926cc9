/*
 * Covers sign-in and user management through the API. This includes password and Google login,
 * self-registration with a company, profile and settings changes, company switching and password
 * change. It also covers invitations, admin user management, roles and CPF and CEP lookups.
 * Invitation steps need the emailed token, which InvitationTokenAsync reads by polling the mail
 * log at SmtpLog; DevOpsTests also calls it to activate a user it invited. NewEmail gives every
 * test a fresh address, so accounts never collide across runs.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class UserTests(ApiFixture api)
{
    private const string SmtpLog = "/tmp/belnero-smtp.log";

    private static async Task<JsonElement> Send(HttpClient client, HttpMethod method, string url, object? body, HttpStatusCode expected)
    {
        using var request = new HttpRequestMessage(method, url) { Content = body is null ? null : ApiFixture.Json(body) };
        var response = await client.SendAsync(request);
        var json = await ApiFixture.ReadJson(response);
        Assert.True(response.StatusCode == expected, $"{method} {url}: {response.StatusCode} {json}");
        return json;
    }

    private static string NewEmail() => $"user.{Guid.NewGuid():N}@mail.example";

    /// <summary>
    /// Registers anonymously with one company in userCompanies. Returns the email and the
    /// userIdentifier that admin updates need later.
    /// </summary>
    private async Task<(string Email, string Identifier)> RegisterWithCompanyAsync(string password)
    {
        var email = NewEmail();
        var user = await Send(api.Anonymous(), HttpMethod.Post, "/api/User/register", new
        {
            name = "Bruno Registro", email, password, confirmPassword = password,
            userCompanies = new[] { new { company = new { corporateName = "Oficina Bruno LTDA", tradeName = "Oficina Bruno" } } }
        }, HttpStatusCode.Created);
        return (email, user.GetProperty("userIdentifier").GetString()!);
    }

    [Fact]
    public async Task Login_gives_a_token_with_the_user_context_and_refuses_a_wrong_password()
    {
        // The admin login returns a token, BELNERO as current company and the Administrator role
        // among its roles.
        var ok = await Send(api.Anonymous(), HttpMethod.Post, "/api/Login", new { email = ApiFixture.AdminEmail, password = ApiFixture.AdminPassword }, HttpStatusCode.OK);
        Assert.False(string.IsNullOrEmpty(ok.GetProperty("token").GetString()));
        Assert.Equal("BELNERO", ok.GetProperty("currentCompany").GetProperty("corporateName").GetString());
        Assert.Contains(ok.GetProperty("roles").EnumerateArray(), role => role.GetProperty("name").GetString() == "Administrator");

        await Send(api.Anonymous(), HttpMethod.Post, "/api/Login", new { email = ApiFixture.AdminEmail, password = "Errada@12345" }, HttpStatusCode.Unauthorized);

        // An invalid bearer header on the anonymous client must not stop a login with correct
        // credentials.
        var stale = api.Anonymous();
        stale.DefaultRequestHeaders.Authorization = new("Bearer", "expirado.ou.invalido");
        await Send(stale, HttpMethod.Post, "/api/Login", new { email = ApiFixture.AdminEmail, password = ApiFixture.AdminPassword }, HttpStatusCode.OK);
    }

    [Fact]
    public async Task Google_login_refuses_a_made_up_credential()
    {
        // A made-up credential is refused with 401 and this fixed title.
        var json = await Send(api.Anonymous(), HttpMethod.Post, "/api/Login/google", new { credential = "eyJhbGciOiJSUzI1NiJ9.eyJzdWIiOiIxIn0.c2ln" }, HttpStatusCode.Unauthorized);
        Assert.Equal("Credencial Google invalida.", json.GetProperty("title").GetString());
    }

    [Fact]
    public async Task A_registered_user_logs_in_with_the_company_it_registered()
    {
        // A self-registered user must log in directly into the company created at registration.
        var (email, _) = await RegisterWithCompanyAsync("Bruno@12345");
        var user = await Send(api.Anonymous(), HttpMethod.Post, "/api/Login", new { email, password = "Bruno@12345" }, HttpStatusCode.OK);
        Assert.Equal("Oficina Bruno LTDA", user.GetProperty("currentCompany").GetProperty("corporateName").GetString());
    }

    [Fact]
    public async Task Profile_update_settings_current_company_and_password_change_work_for_the_signed_in_user()
    {
        var (email, identifier) = await RegisterWithCompanyAsync("Bruno@12345");
        var client = await api.LoginAsync(email, "Bruno@12345");
        var ownCompany = (await Send(client, HttpMethod.Get, "/api/User/profile", null, HttpStatusCode.OK)).GetProperty("currentCompanyId").GetInt64();

        // The password fields sent here must not change the password. The change-password call
        // further down still succeeds with the original one.
        await Send(client, HttpMethod.Put, "/api/User/update", new { name = "Bruno Alterado", email, password = "ignorada1", confirmPassword = "ignorada1", currentCompanyId = ownCompany }, HttpStatusCode.OK);
        Assert.Equal("Bruno Alterado", (await Send(client, HttpMethod.Get, "/api/User/profile", null, HttpStatusCode.OK)).GetProperty("name").GetString());

        var settings = await Send(client, HttpMethod.Put, "/api/User/settings", new { name = "Bruno Config", email, currentCompanyId = ownCompany }, HttpStatusCode.OK);
        Assert.Equal("Bruno Config", settings.GetProperty("user").GetProperty("name").GetString());

        // The user cannot switch to company 1 while not linked to it. After the admin update of
        // this user, the same switch succeeds and the user has two companies.
        await Send(client, HttpMethod.Put, "/api/User/current-company", new { companyId = 1 }, HttpStatusCode.Forbidden);
        var admin = await api.AdminClientAsync();
        await Send(admin, HttpMethod.Put, "/api/Admin/user/update", new { userIdentifier = identifier, name = "Bruno Config", email, active = true, roleIds = Array.Empty<long>() }, HttpStatusCode.OK);
        var switched = await Send(client, HttpMethod.Put, "/api/User/current-company", new { companyId = 1 }, HttpStatusCode.OK);
        Assert.Equal("BELNERO", switched.GetProperty("currentCompany").GetProperty("corporateName").GetString());
        Assert.Equal(2, switched.GetProperty("companies").GetArrayLength());

        // A wrong current password and a too-weak new password both give 422. Only the valid
        // change succeeds, after which the old password is refused.
        await Send(client, HttpMethod.Put, "/api/User/change-password", new { password = "Errada@12345", newPassword = "Bruno@67890" }, HttpStatusCode.UnprocessableEntity);
        await Send(client, HttpMethod.Put, "/api/User/change-password", new { password = "Bruno@12345", newPassword = "abc" }, HttpStatusCode.UnprocessableEntity);
        await Send(client, HttpMethod.Put, "/api/User/change-password", new { password = "Bruno@12345", newPassword = "Bruno@67890" }, HttpStatusCode.OK);
        await Send(api.Anonymous(), HttpMethod.Post, "/api/Login", new { email, password = "Bruno@12345" }, HttpStatusCode.Unauthorized);
        await api.LoginAsync(email, "Bruno@67890");
    }

    [Fact]
    public async Task An_invited_user_gets_the_mail_confirms_the_invitation_and_logs_in()
    {
        var admin = await api.AdminClientAsync();
        var email = NewEmail();
        await Send(admin, HttpMethod.Post, "/api/Admin/user/create", new { name = "Carla Convite", email }, HttpStatusCode.Created);
        // An invited user cannot log in before confirming.
        await Send(api.Anonymous(), HttpMethod.Post, "/api/Login", new { email, password = "Carla@12345" }, HttpStatusCode.Unauthorized);

        var token = await InvitationTokenAsync(email);
        var invitation = await Send(api.Anonymous(), HttpMethod.Get, $"/api/User/invitation?token={token}", null, HttpStatusCode.OK);
        Assert.Equal(email, invitation.GetProperty("email").GetString());

        await Send(api.Anonymous(), HttpMethod.Post, "/api/User/confirm-invitation", new { token, password = "Carla@12345", confirmPassword = "Carla@12345" }, HttpStatusCode.OK);
        await api.LoginAsync(email, "Carla@12345");
        // Once confirmed, the same token is rejected with 422, so it works only once.
        await Send(api.Anonymous(), HttpMethod.Get, $"/api/User/invitation?token={token}", null, HttpStatusCode.UnprocessableEntity);
    }

    /// <summary>
    /// Polls the mail log up to 20 times, 250 ms apart, about five seconds in all. Each time it
    /// splits the log on "MESSAGE FOLLOWS" and takes the last message that mentions the email. If
    /// no message appears, it throws an xUnit failure that names the email and the log path.
    /// </summary>
    internal static async Task<string> InvitationTokenAsync(string email)
    {
        for (var attempt = 0; attempt < 20; attempt++)
        {
            var message = File.Exists(SmtpLog) ? File.ReadAllText(SmtpLog).Split("MESSAGE FOLLOWS").LastOrDefault(m => m.Contains(email)) : null;
            if (message is not null)
            {
                // The body starts after the first blank line and ends at the first "-----" marker.
                var body = message.Split("\n\n", 2)[1].Split("-----")[0];
                // Split() with no arguments splits on whitespace, so Concat strips the line breaks
                // before Base64 decoding. The regex captures the hex digits after "token=" in the
                // decoded text.
                return Regex.Match(Encoding.UTF8.GetString(Convert.FromBase64String(string.Concat(body.Split()))), "token=([0-9a-f]+)").Groups[1].Value;
            }
            await Task.Delay(250);
        }
        throw new Xunit.Sdk.XunitException($"Nenhum convite para {email} em {SmtpLog}.");
    }

    [Fact]
    public async Task Administrators_list_get_update_and_delete_users_but_not_themselves()
    {
        var admin = await api.AdminClientAsync();
        var email = NewEmail();
        // First throws if no role named Accountant exists in the first 200 roles.
        var accountant = (await Send(admin, HttpMethod.Get, "/api/Role/list?pageSize=200", null, HttpStatusCode.OK)).EnumerateArray()
            .First(role => role.GetProperty("name").GetString() == "Accountant").GetProperty("id").GetInt64();
        var created = await Send(admin, HttpMethod.Post, "/api/Admin/user/create", new { name = "Davi Admin", email, roleIds = Array.Empty<long>() }, HttpStatusCode.Created);
        var id = created.GetProperty("userIdentifier").GetString();

        // The created user must be found when listing with active=false.
        var list = await Send(admin, HttpMethod.Get, "/api/Admin/user/list?active=false&pageSize=2000", null, HttpStatusCode.OK);
        Assert.Contains(list.EnumerateArray(), user => user.GetProperty("email").GetString() == email);

        // The update activates the user with the Accountant role, which the read back checks as
        // the first role.
        await Send(admin, HttpMethod.Put, "/api/Admin/user/update", new { userIdentifier = id, name = "Davi Gestor", email, active = true, roleIds = new[] { accountant } }, HttpStatusCode.OK);
        var user = await Send(admin, HttpMethod.Get, $"/api/Admin/user/get?userId={id}", null, HttpStatusCode.OK);
        Assert.Equal(("Davi Gestor", "Accountant"), (user.GetProperty("name").GetString(), user.GetProperty("roles")[0].GetProperty("name").GetString()));

        var self = (await Send(admin, HttpMethod.Get, "/api/User/profile", null, HttpStatusCode.OK)).GetProperty("userIdentifier").GetString();
        // An administrator deleting their own account gets 422. Deleting another user gives 204
        // and removes it from the list.
        await Send(admin, HttpMethod.Delete, $"/api/Admin/user/{self}", null, HttpStatusCode.UnprocessableEntity);
        await Send(admin, HttpMethod.Delete, $"/api/Admin/user/{id}", null, HttpStatusCode.NoContent);
        Assert.DoesNotContain((await Send(admin, HttpMethod.Get, "/api/Admin/user/list?pageSize=2000", null, HttpStatusCode.OK)).EnumerateArray(), u => u.GetProperty("email").GetString() == email);
    }

    [Fact]
    public async Task Roles_are_listed_for_administrators()
    {
        var roles = await Send(await api.AdminClientAsync(), HttpMethod.Get, "/api/Role/list", null, HttpStatusCode.OK);
        Assert.Contains(roles.EnumerateArray(), role => role.GetProperty("name").GetString() == "Company Administrator");
    }

    [Fact]
    public async Task Cpf_and_cep_lookups_answer_through_the_stand_in()
    {
        var client = await api.AdminClientAsync();
        // A known CEP returns its street, and an unknown one answers 400.
        var cep = await Send(client, HttpMethod.Get, "/api/User/search-cep?cep=01001-000", null, HttpStatusCode.OK);
        Assert.Equal("Praça da Sé", cep.GetProperty("result").GetProperty("logradouro").GetString());
        await Send(client, HttpMethod.Get, "/api/User/search-cep?cep=99999-999", null, HttpStatusCode.BadRequest);

        var cpf = await Send(client, HttpMethod.Get, "/api/User/search-cpf?cpf=529.982.247-25", null, HttpStatusCode.OK);
        Assert.Equal("529.982.247-25", cpf.GetProperty("result").GetProperty("numero_de_cpf").GetString());
        // A CPF that differs only in its last digit still answers 200 but with status false.
        Assert.False((await Send(client, HttpMethod.Get, "/api/User/search-cpf?cpf=529.982.247-26", null, HttpStatusCode.OK)).GetProperty("status").GetBoolean());
    }
}
