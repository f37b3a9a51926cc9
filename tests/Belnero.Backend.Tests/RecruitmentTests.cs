/*
 * Exercises the recruitment endpoints with an admin client. Job openings, pipeline stages,
 * candidates, interviews, evaluations and offers are each created and then updated, and the board
 * read from the base URL must show the updated values. Save performs the create-then-update pair
 * for any record type. Its body builder receives 0 for the create and the returned id for the
 * update. Other tests check that an evaluation score above five is refused and that a candidate
 * with an accepted offer converts to an employee only once.
 */
using System.Net;
using System.Text.Json;
using static Belnero.Backend.Tests.HumanResourcesTests;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class RecruitmentTests(ApiFixture api)
{
    private const string Url = "/api/hr/recruitment";

    /// <summary>
    /// The first POST, with id 0, must answer 201. The second repeats the route with the new id and
    /// must answer 200, so every record returned here has been updated once.
    /// </summary>
    private static async Task<long> Save(HttpClient client, string path, Func<long, object> body)
    {
        var id = (await Send(client, HttpMethod.Post, $"{Url}/{path}", body(0), HttpStatusCode.Created)).GetProperty("id").GetInt64();
        await Send(client, HttpMethod.Post, $"{Url}/{path}", body(id), HttpStatusCode.OK);
        return id;
    }

    /// <summary>
    /// A fresh GUID in the e-mail keeps each candidate distinct. The status switches from New on
    /// the create to Interview on the update.
    /// </summary>
    private static Task<long> Candidate(HttpClient client, string name) => Save(client, "candidates",
        id => new { id, name, email = $"{Guid.NewGuid():N}@mail.example", status = id == 0 ? "New" : "Interview" });

    [Fact]
    public async Task Recruitment_records_are_created_updated_and_shown_on_the_board()
    {
        var client = await api.AdminClientAsync();
        var opening = await Save(client, "job-openings", id => new { id, jobId = 5, title = id == 0 ? "Analista" : "Analista Pleno", salaryMin = 3000, salaryMax = 5000 });
        var stage = await Save(client, "pipeline-stages", id => new { id, name = "Triagem", order = 1, stageType = "Screening" });
        var candidate = await Candidate(client, "Gustavo Lima");
        var interview = await Save(client, "interviews", id => new { id, candidateId = candidate, scheduledAt = "2026-05-04T14:00:00Z", durationMinutes = id == 0 ? 45 : 60 });
        var evaluation = await Save(client, "evaluations", id => new { id, candidateId = candidate, technicalScore = 4, cultureScore = 5, communicationScore = 4, recommendation = "Hire" });
        var offer = await Save(client, "offers", id => new { id, candidateId = candidate, salary = 4500, startDate = "2026-06-01T00:00:00Z", status = id == 0 ? "Draft" : "Sent" });

        var board = await ApiFixture.ReadJson(await client.GetAsync(Url));
        // Finds the one entry with the given id in a named board list; Single fails the test if it
        // is missing or repeated.
        JsonElement Item(string list, long id) => board.GetProperty(list).EnumerateArray().Single(x => x.GetProperty("id").GetInt64() == id);
        Assert.Equal("Analista Pleno", Item("jobOpenings", opening).GetProperty("title").GetString());
        Assert.Equal("Triagem", Item("pipelineStages", stage).GetProperty("name").GetString());
        Assert.Equal("Interview", Item("candidates", candidate).GetProperty("status").GetString());
        Assert.Equal(60, Item("interviews", interview).GetProperty("durationMinutes").GetInt32());
        Assert.Equal("Hire", Item("evaluations", evaluation).GetProperty("recommendation").GetString());
        Assert.Equal("Sent", Item("offers", offer).GetProperty("status").GetString());
    }

    [Fact]
    public async Task An_evaluation_score_outside_one_to_five_is_refused()
    {
        var client = await api.AdminClientAsync();
        var candidate = await Candidate(client, "Helena Rocha");
        // technicalScore 6 lies above the 1 to 5 range while the other two scores are valid, so
        // the refusal rests on the technical score.
        var error = await Send(client, HttpMethod.Post, $"{Url}/evaluations",
            new { candidateId = candidate, technicalScore = 6, cultureScore = 3, communicationScore = 3 }, HttpStatusCode.UnprocessableEntity);
        Assert.Equal("Notas devem ficar entre 1 e 5.", error.GetProperty("errors")[0].GetProperty("message").GetString());
    }

    [Fact]
    public async Task A_candidate_with_an_accepted_offer_becomes_an_employee()
    {
        var client = await api.AdminClientAsync();
        var candidate = await Candidate(client, "Igor Nunes");
        await Send(client, HttpMethod.Post, $"{Url}/offers",
            new { candidateId = candidate, jobId = 13, salary = 6100, startDate = "2026-07-01T00:00:00Z", status = "Accepted", acceptedAt = "2026-05-20T00:00:00Z" }, HttpStatusCode.Created);

        // The offer posted just above carries jobId 13 and status Accepted, and the new employee
        // is expected to take that job.
        var employee = await Send(client, HttpMethod.Post, $"{Url}/convert", new { candidateId = candidate }, HttpStatusCode.OK);
        Assert.Equal(13, employee.GetProperty("jobId").GetInt64());
        // A large page size lets one request return the active employee list that the lookup
        // searches.
        var list = await ApiFixture.ReadJson(await client.GetAsync("/api/hr/employees?active=true&pageSize=500"));
        Assert.Contains(list.EnumerateArray(), x => x.GetProperty("userIdentifier").GetString() == employee.GetProperty("userIdentifier").GetString());

        // Converting the same candidate a second time must fail with 422 and this message.
        var again = await Send(client, HttpMethod.Post, $"{Url}/convert", new { candidateId = candidate }, HttpStatusCode.UnprocessableEntity);
        Assert.Equal("Candidato ja convertido.", again.GetProperty("errors")[0].GetProperty("message").GetString());
    }
}
