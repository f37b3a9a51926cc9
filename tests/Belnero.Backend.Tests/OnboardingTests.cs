/*
 * Tests the onboarding part of the HR API: plans, their checklist, document, task, policy and
 * journey items, the board at /api/hr/onboarding, and the invite action. Save creates each record
 * and then updates it, so every board check also proves that updates are stored. Plans belong to
 * employees made with NewEmployee from HumanResourcesTests, which is reached through using static.
 */
using System.Net;
using System.Text.Json;
using static Belnero.Backend.Tests.HumanResourcesTests;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class OnboardingTests(ApiFixture api)
{
    private const string Url = "/api/hr/onboarding";

    /// <summary>
    /// Posts body(0) expecting 201, then body(newId) expecting 200, and returns the id. Passing a
    /// function lets the caller change fields between the two posts, such as a status chosen by
    /// whether id is 0.
    /// </summary>
    private static async Task<long> Save(HttpClient client, string path, Func<long, object> body)
    {
        var id = (await Send(client, HttpMethod.Post, $"{Url}/{path}", body(0), HttpStatusCode.Created)).GetProperty("id").GetInt64();
        await Send(client, HttpMethod.Post, $"{Url}/{path}", body(id), HttpStatusCode.OK);
        return id;
    }

    private static async Task<long> Plan(HttpClient client, string name)
    {
        var userIdentifier = await NewEmployee(client, name);
        // The status goes from Draft on creation to InProgress on the update.
        return await Save(client, "plans", id => new { id, userIdentifier, admissionDate = "2026-06-01T00:00:00Z", status = id == 0 ? "Draft" : "InProgress" });
    }

    [Fact]
    public async Task A_plan_and_its_items_are_created_updated_and_shown_on_the_board()
    {
        var client = await api.AdminClientAsync();
        var planId = await Plan(client, "Julia Castro");
        // Pending on creation and Done on the update, for every item kind.
        var status = (long id) => id == 0 ? "Pending" : "Done";
        var checklist = await Save(client, "checklist", id => new { id, planId, title = "Notebook", status = status(id) });
        var document = await Save(client, "documents", id => new { id, planId, documentName = "CPF", status = status(id) });
        var task = await Save(client, "tasks", id => new { id, planId, title = "Criar e-mail", status = status(id) });
        var policy = await Save(client, "policies", id => new { id, planId, policyName = "Codigo de conduta", status = status(id) });
        var step = await Save(client, "journey", id => new { id, planId, dayNumber = 1, title = "Boas-vindas", status = status(id) });

        var board = await ApiFixture.ReadJson(await client.GetAsync(Url));
        // Finds one record by id in the named board list and returns its status.
        string Status(string list, long id) => board.GetProperty(list).EnumerateArray().Single(x => x.GetProperty("id").GetInt64() == id).GetProperty("status").GetString()!;
        Assert.Equal("InProgress", Status("plans", planId));
        // Every item showing Done proves that the update step of Save reached each kind.
        Assert.All(new[] { Status("checklist", checklist), Status("documents", document), Status("tasks", task), Status("policies", policy), Status("journey", step) },
            s => Assert.Equal("Done", s));
    }

    [Fact]
    public async Task An_item_of_an_unknown_plan_is_refused()
    {
        var client = await api.AdminClientAsync();
        // Plan id 999999 is taken to be absent, so the item is refused with 422.
        var error = await Send(client, HttpMethod.Post, $"{Url}/tasks", new { planId = 999999, title = "Orfa" }, HttpStatusCode.UnprocessableEntity);
        Assert.Equal("Plano de onboarding nao encontrado.", error.GetProperty("errors")[0].GetProperty("message").GetString());
    }

    [Fact]
    public async Task The_invite_is_sent_and_recorded_on_the_plan()
    {
        var client = await api.AdminClientAsync();
        var planId = await Plan(client, "Kleber Dias");
        // The invite returns the plan itself, with invitationSentAt now set.
        var plan = await Send(client, HttpMethod.Post, $"{Url}/invite", new { planId }, HttpStatusCode.OK);
        Assert.Equal(planId, plan.GetProperty("id").GetInt64());
        Assert.NotEqual(JsonValueKind.Null, plan.GetProperty("invitationSentAt").ValueKind);
    }
}
