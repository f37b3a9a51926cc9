/*
 * Integration tests for the automation and cbo endpoints, run as the admin against the shared
 * fixture. The weather test starts a background run and polls it until it reports a completion
 * time, then checks the recorded frames and the run list. The other tests check that a blank input
 * is refused and that lookup, search and not-found replies behave.
 */
using System.Net;
using System.Text.Json;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class AutomationTests(ApiFixture api)
{
    [Fact]
    public async Task Weather_run_drives_the_browser_and_records_frames()
    {
        var client = await api.AdminClientAsync();
        var started = await client.PostAsync("/api/automations/weather", ApiFixture.Json(new { city = "Recife", delaySeconds = 1 }));
        Assert.Equal(HttpStatusCode.Accepted, started.StatusCode);
        // The 202 reply carries only the run id, and the run is read back through polling below.
        var runId = (await ApiFixture.ReadJson(started)).GetProperty("runId").GetGuid();

        JsonElement run;
        var waited = 0;
        do
        {
            await Task.Delay(1000);
            run = await ApiFixture.ReadJson(await client.GetAsync($"/api/automations/runs/{runId}"));
        } while (run.GetProperty("completedAt").ValueKind == JsonValueKind.Null && ++waited < 120);
        // Failed is accepted too, so the test checks that a run finishes and records frames, not
        // that the weather lookup succeeds.
        Assert.Contains(run.GetProperty("status").GetString(), new[] { "Completed", "Failed" });
        Assert.True(run.GetProperty("recordingFrameCount").GetInt32() >= 1, run.ToString());

        var frame = await client.GetAsync($"/api/automations/runs/{runId}/frames/1");
        Assert.Equal("image/png", frame.Content.Headers.ContentType?.MediaType);
        // Compares the frame's first four bytes with a fixed byte sequence; [..4] throws if the
        // body is shorter than four bytes.
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, (await frame.Content.ReadAsByteArrayAsync())[..4]);
        var runs = await ApiFixture.ReadJson(await client.GetAsync("/api/automations/runs"));
        Assert.Contains(runs.EnumerateArray(), x => x.GetProperty("runId").GetGuid() == runId);
    }

    [Fact]
    public async Task Weather_run_refuses_a_blank_city()
    {
        var client = await api.AdminClientAsync();
        var response = await client.PostAsync("/api/automations/weather", ApiFixture.Json(new { city = "  " }));
        Assert.Equal(HttpStatusCode.UnprocessableEntity, response.StatusCode);
    }

    [Fact]
    public async Task Cbo_lists_gets_and_searches_occupations()
    {
        var client = await api.AdminClientAsync();
        var all = await ApiFixture.ReadJson(await client.GetAsync("/api/cbo"));
        var system = await ApiFixture.ReadJson(await client.GetAsync("/api/cbo/system"));
        // The list length must equal the totalConcepts count that /system reports.
        Assert.Equal(all.GetArrayLength(), system.GetProperty("totalConcepts").GetInt32());
        var concept = await ApiFixture.ReadJson(await client.GetAsync("/api/cbo/2124-05"));
        Assert.Equal("Analista de desenvolvimento de sistemas", concept.GetProperty("display").GetString());
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/api/cbo/0000-00")).StatusCode);
        var found = await ApiFixture.ReadJson(await client.PostAsync("/api/cbo/search", ApiFixture.Json(new { term = "mecânico" })));
        Assert.Equal("9144-05", Assert.Single(found.EnumerateArray()).GetProperty("code").GetString());
    }
}
