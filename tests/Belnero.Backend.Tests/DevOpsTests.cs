/*
 * Exercises the DevOps repository API against a shared demo repository: files, commits, branches,
 * pull requests, tags, pipelines, deployment agents, artifacts, releases and per-user access. Most
 * tests start with DemoAsync. It gets an admin client, posts a sync and returns the URL prefix of
 * the repository named belnero/belnero-erp-demo. Helpers such as SaveFileAsync and HeadAsync then
 * build on that prefix. Branch, file, tag and repository names come from Unique or a cut GUID, so
 * tests that share the repository do not collide. ReleaseDefinitionAsync reuses the first release
 * definition it finds and otherwise creates a pipeline definition and a four-stage release
 * definition. This lets the two release-related tests run in either order.
 */
using System.Net;
using System.Text.Json;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class DevOpsTests(ApiFixture api)
{
    private const string Root = "/api/devops/repositories";
    /// <summary>
    /// Short aliases for the HTTP methods keep the many Send calls below on one line each.
    /// </summary>
    private static readonly HttpMethod Get = HttpMethod.Get, Post = HttpMethod.Post, Put = HttpMethod.Put, Delete = HttpMethod.Delete;

    /// <summary>
    /// Same check as in the other test classes. Here the body defaults to none and the expected
    /// status defaults to 200, which covers most calls in this file.
    /// </summary>
    private static async Task<JsonElement> Send(HttpClient client, HttpMethod method, string url, object? body = null, HttpStatusCode expected = HttpStatusCode.OK)
    {
        using var request = new HttpRequestMessage(method, url) { Content = body is null ? null : ApiFixture.Json(body) };
        var response = await client.SendAsync(request);
        var json = await ApiFixture.ReadJson(response);
        Assert.True(response.StatusCode == expected, $"{method} {url}: {response.StatusCode} {json}");
        return json;
    }

    /// <summary>
    /// Keeps the prefix, a dash and the first 8 hex digits of a new GUID. For example, "svc" gives
    /// a 12-character name such as "svc-" followed by 8 hex digits. Length counts UTF-16 chars, so
    /// a prefix with an accented letter still gets all 8 digits.
    /// </summary>
    private static string Unique(string prefix) => $"{prefix}-{Guid.NewGuid():N}"[..(prefix.Length + 9)];

    private static string Text(JsonElement json, string name) => json.GetProperty(name).GetString()!;

    /// <summary>
    /// Sync must return the demo repository exactly once, or Single throws. The returned prefix is
    /// Root, a slash and the repository id.
    /// </summary>
    private async Task<(HttpClient Client, string Repo)> DemoAsync()
    {
        var client = await api.AdminClientAsync();
        var board = await Send(client, Post, $"{Root}/sync");
        var demo = board.GetProperty("repositories").EnumerateArray().Single(item => Text(item, "fullName") == "belnero/belnero-erp-demo");
        return (client, $"{Root}/{demo.GetProperty("id").GetInt64()}");
    }

    /// <summary>
    /// Takes the sha of the first entry of a one-item commit page. Since the commit test shows that
    /// commits come newest first, this is the current head.
    /// </summary>
    private static async Task<string> HeadAsync(HttpClient client, string repo) => Text((await Send(client, Get, $"{repo}/commits?pageSize=1"))[0], "sha");

    /// <summary>
    /// With sha left null the file is created. To replace a file, callers pass the sha from their
    /// last read of it, as the file and commit tests do.
    /// </summary>
    private static Task<JsonElement> SaveFileAsync(HttpClient client, string repo, string path, string content, string message, string branch = "master", string? sha = null) =>
        Send(client, Put, $"{repo}/files", new { path, branch, commitMessage = message, content, sha });

    private static async Task<long> ReleaseDefinitionAsync(HttpClient client, string repo)
    {
        var existing = await Send(client, Get, $"{repo}/release-definitions");
        // An existing definition is reused as is, so the stage setup below applies only when none
        // exists yet.
        if (existing.GetArrayLength() > 0) return existing[0].GetProperty("id").GetInt64();
        // The pipeline definition is created with one secret variable that cannot be overridden.
        // The release test later checks that its value is hidden.
        var pipeline = await Send(client, Post, $"{repo}/pipeline-definitions", new
        {
            name = "CI/CD ERP", workflowFileName = "ci-cd.yml", defaultReference = "master", enabled = true,
            variables = new[] { new { name = "NUGET_TOKEN", value = "segredo-123", scope = "Pipeline", isSecret = true, allowOverride = false } }
        });
        // Pairs every environment with every component and numbers them in order: Homologation
        // Backend 1, Homologation Frontend 2, Production Backend 3, Production Frontend 4. Only
        // the two Production stages require approval.
        var stages = new[] { "Homologation", "Production" }.SelectMany(environment => new[] { "Backend", "Frontend" }, (environment, component) => (environment, component))
            .Select((stage, index) => new
            {
                name = $"{stage.environment} {stage.component}", stage.environment, stage.component, workflowFileName = "ci-cd.yml", order = index + 1,
                enabled = true, requiresApproval = stage.environment == "Production"
            });
        // The release definition points at the pipeline definition just created and uses the same
        // workflow file.
        var release = await Send(client, Post, $"{repo}/release-definitions", new
        {
            name = "Release ERP", pipelineDefinitionId = pipeline.GetProperty("id").GetInt64(), workflowFileName = "ci-cd.yml", defaultReference = "master",
            enabled = true, stages
        });
        return release.GetProperty("id").GetInt64();
    }

    [Fact]
    public async Task Sync_lists_the_forge_repositories_and_create_makes_one_on_the_forge()
    {
        // Only the client is needed. Calling DemoAsync still makes sure a sync ran before the list
        // is read.
        var (client, _) = await DemoAsync();
        var name = Unique("svc");
        // initialize true makes the repository start with a README. The file listing below checks
        // for it.
        var created = await Send(client, Post, Root, new { name, description = "Servico", defaultBranch = "master", isPrivate = true, initialize = true }, HttpStatusCode.Created);
        var list = await Send(client, Get, Root);
        Assert.Contains(list.GetProperty("repositories").EnumerateArray(), item => Text(item, "fullName") == $"belnero/{name}");
        var files = await Send(client, Get, $"{Root}/{created.GetProperty("id").GetInt64()}/files");
        Assert.Contains(files.EnumerateArray(), file => Text(file, "name") == "README.md");
        // A second create with the same name must answer 409.
        await Send(client, Post, Root, new { name, defaultBranch = "master" }, HttpStatusCode.Conflict);
    }

    [Fact]
    public async Task A_file_is_saved_read_changed_and_deleted()
    {
        var (client, repo) = await DemoAsync();
        var path = $"docs/{Unique("relatório")}.md";
        await SaveFileAsync(client, repo, path, "primeira versao", "Adiciona nota");
        // Reading the file back returns its content and the sha needed for the next change.
        var first = await Send(client, Get, $"{repo}/file?path={path}");
        Assert.Equal("primeira versao", Text(first, "content"));
        Assert.Contains((await Send(client, Get, $"{repo}/files?path=docs")).EnumerateArray(), file => Text(file, "path") == path);

        // The change passes the sha from the first read. The second read names ref=master
        // explicitly.
        await SaveFileAsync(client, repo, path, "segunda versao", "Atualiza nota", sha: Text(first, "sha"));
        var second = await Send(client, Get, $"{repo}/file?path={path}&ref=master");
        Assert.Equal("segunda versao", Text(second, "content"));

        // Delete is a POST to files/delete and needs the sha of the latest version, taken from the
        // second read.
        await Send(client, Post, $"{repo}/files/delete", new { path, branch = "master", commitMessage = "Remove nota", sha = Text(second, "sha") });
        await Send(client, Get, $"{repo}/file?path={path}", expected: HttpStatusCode.NotFound);
    }

    [Fact]
    public async Task Commits_show_the_saves_newest_first()
    {
        var (client, repo) = await DemoAsync();
        var path = $"{Unique("log")}.txt";
        await SaveFileAsync(client, repo, path, "1", "Primeira gravacao");
        var sha = Text(await Send(client, Get, $"{repo}/file?path={path}"), "sha");
        await SaveFileAsync(client, repo, path, "2", "Segunda gravacao", sha: sha);
        var commits = await Send(client, Get, $"{repo}/commits?path={path}");
        // Filtering commits by path keeps only the two saves of this file, and the newer message
        // must come first.
        Assert.Equal(["Segunda gravacao", "Primeira gravacao"], commits.EnumerateArray().Select(commit => Text(commit, "message")));
    }

    [Fact]
    public async Task A_branch_is_created_from_master_listed_and_deleted()
    {
        var (client, repo) = await DemoAsync();
        var name = $"feature/{Unique("b")}";
        await Send(client, Post, $"{repo}/branches", new { name, sourceBranch = "master" }, HttpStatusCode.Created);
        var branches = (await Send(client, Get, $"{repo}/branches")).EnumerateArray().ToList();
        // A new branch made from master must point at the same commit as master.
        Assert.Equal(Text(branches.Single(b => Text(b, "name") == "master"), "commitSha"), Text(branches.Single(b => Text(b, "name") == name), "commitSha"));
        await Send(client, Delete, $"{repo}/branches?name={name}");
        Assert.DoesNotContain((await Send(client, Get, $"{repo}/branches")).EnumerateArray(), b => Text(b, "name") == name);
    }

    [Fact]
    public async Task A_pull_request_from_a_branch_is_merged_into_master()
    {
        var (client, repo) = await DemoAsync();
        var branch = $"feature/{Unique("pr")}";
        var path = $"{Unique("relatorio")}.txt";
        await Send(client, Post, $"{repo}/branches", new { name = branch, sourceBranch = "master" }, HttpStatusCode.Created);
        // The file is saved only on the feature branch, so finding it on master later proves the
        // merge.
        await SaveFileAsync(client, repo, path, "dados", "Relatorio", branch);
        var pull = await Send(client, Post, $"{repo}/pull-requests", new { title = "Relatorio", sourceBranch = branch, targetBranch = "master" }, HttpStatusCode.Created);
        var number = pull.GetProperty("number").GetInt64();
        Assert.Contains((await Send(client, Get, $"{repo}/pull-requests")).EnumerateArray(), item => item.GetProperty("number").GetInt64() == number);

        // The merge also asks for the source branch to be deleted.
        await Send(client, Post, $"{repo}/pull-requests/{number}/merge", new { mergeMethod = "merge", deleteSourceBranch = true });
        Assert.Equal("dados", Text(await Send(client, Get, $"{repo}/file?path={path}&ref=master"), "content"));
        // The pull request must then be listed among closed ones with merged set to true.
        Assert.True((await Send(client, Get, $"{repo}/pull-requests?state=closed")).EnumerateArray().Single(item => item.GetProperty("number").GetInt64() == number).GetProperty("merged").GetBoolean());
    }

    [Fact]
    public async Task A_tag_is_created_on_a_commit_listed_and_deleted()
    {
        var (client, repo) = await DemoAsync();
        // "v" plus 9 characters of the GUID string gives "v" and 8 hex digits. The tag targets the
        // current head.
        var (name, head) = ($"v{Guid.NewGuid():N}"[..9], await HeadAsync(client, repo));
        await Send(client, Post, $"{repo}/tags", new { name, target = head, message = "Versao" }, HttpStatusCode.Created);
        // The listed tag must point at the commit it was created on.
        Assert.Equal(head, Text((await Send(client, Get, $"{repo}/tags")).EnumerateArray().Single(tag => Text(tag, "name") == name), "commitSha"));
        await Send(client, Delete, $"{repo}/tags?name={name}");
        Assert.DoesNotContain((await Send(client, Get, $"{repo}/tags")).EnumerateArray(), tag => Text(tag, "name") == name);
    }

    [Fact]
    public async Task Pipelines_are_dispatched_run_with_a_release_and_cancelled()
    {
        var (client, repo) = await DemoAsync();
        Assert.Contains((await Send(client, Get, $"{repo}/pipelines?ref=master")).EnumerateArray(), item => Text(item, "fileName") == "ci-cd.yml");
        // A release definition must exist before the run call below, whose answer includes a
        // release.
        await ReleaseDefinitionAsync(client, repo);

        await Send(client, Post, $"{repo}/pipelines/dispatch", new { workflowFileName = "ci-cd.yml", reference = "master", inputs = new { versao = "2.0" } });
        // Takes the first run as the newest. The dispatched input must show up in that run's log
        // as a JSON pair.
        var run = (await Send(client, Get, $"{repo}/pipelines/runs"))[0];
        Assert.Contains("\"versao\": \"2.0\"", Text(await Send(client, Get, $"{repo}/pipelines/runs/{run.GetProperty("id")}/log"), "content"));

        // Running the workflow answers with a release whose source commit is the current master
        // head.
        var execution = await Send(client, Post, $"{repo}/pipelines/run", new { workflowFileName = "ci-cd.yml", reference = "master", inputs = new { } });
        Assert.Equal(await HeadAsync(client, repo), Text(execution.GetProperty("release"), "sourceCommitSha"));

        var latest = (await Send(client, Get, $"{repo}/pipelines/runs"))[0].GetProperty("id");
        await Send(client, Post, $"{repo}/pipelines/runs/{latest}/cancel");
        // The newest run must report cancelled. Cancelling it a second time answers 409.
        Assert.Equal("cancelled", Text((await Send(client, Get, $"{repo}/pipelines/runs"))[0], "status"));
        await Send(client, Post, $"{repo}/pipelines/runs/{latest}/cancel", expected: HttpStatusCode.Conflict);
    }

    [Fact]
    public async Task A_deployment_agent_is_registered_then_updated()
    {
        var (client, repo) = await DemoAsync();
        var name = Unique("vps");
        // A mutable dictionary lets the same payload be changed and extended in place for the
        // update that follows.
        var agent = new Dictionary<string, object?>
        {
            ["name"] = name, ["environment"] = "Homologation", ["capacity"] = 1, ["labels"] = "ubuntu-latest", ["sourceType"] = "Repository",
            ["sourceHost"] = "127.0.0.1", ["sourcePort"] = 443, ["sourcePath"] = "belnero/belnero-erp-demo", ["deploymentProtocol"] = "SSH",
            ["deploymentHost"] = "homolog.local", ["deploymentPort"] = 22, ["deploymentPath"] = "/srv/app", ["deploymentUsername"] = "deploy",
            ["authenticationType"] = "SshPrivateKey", ["credentialReference"] = "VPS_SSH_KEY", ["registerInForgejo"] = true
        };
        // Registering the agent answers with a non-empty registration token and an agent that
        // carries an external runner id. That runner must then appear in the runner list.
        var saved = await Send(client, Post, $"{repo}/pipelines/agents", agent);
        Assert.False(string.IsNullOrEmpty(Text(saved, "registrationToken")));
        var id = saved.GetProperty("agent").GetProperty("id").GetInt64();
        var runner = saved.GetProperty("agent").GetProperty("externalRunnerId").GetInt64();
        Assert.Contains((await Send(client, Get, $"{repo}/pipelines/runners")).EnumerateArray(), item => item.GetProperty("id").GetInt64() == runner);

        // The update turns registration off and passes the runner id already assigned, along with
        // a new capacity.
        agent["registerInForgejo"] = false;
        agent["externalRunnerId"] = runner;
        agent["capacity"] = 2;
        await Send(client, Put, $"{repo}/pipelines/agents/{id}", agent);
        var listed = (await Send(client, Get, $"{repo}/pipelines/agents")).EnumerateArray().Single(item => item.GetProperty("id").GetInt64() == id);
        // The listed agent must show capacity 2 and report itself as configured.
        Assert.Equal((2, true), (listed.GetProperty("capacity").GetInt32(), listed.GetProperty("configured").GetBoolean()));
    }

    [Fact]
    public async Task An_artifact_downloads_as_a_zip()
    {
        var (client, repo) = await DemoAsync();
        var artifact = (await Send(client, Get, $"{repo}/pipelines/artifacts"))[0];
        var response = await client.GetAsync($"{repo}/pipelines/artifacts/{artifact.GetProperty("id")}/download");
        // The download must be typed application/zip and named after the artifact with a ".zip"
        // ending.
        Assert.Equal(("application/zip", $"{Text(artifact, "name")}.zip"), (response.Content.Headers.ContentType!.MediaType, response.Content.Headers.ContentDisposition!.FileName));
        // ZIP archives begin with the two bytes "PK", so this checks that the body really is a
        // zip.
        Assert.Equal("PK"u8.ToArray(), (await response.Content.ReadAsByteArrayAsync())[..2]);
    }

    [Fact]
    public async Task A_release_from_a_commit_is_deployed_to_a_stage_with_its_definition_variables()
    {
        var (client, repo) = await DemoAsync();
        var definitionId = await ReleaseDefinitionAsync(client, repo);
        var pipeline = (await Send(client, Get, $"{repo}/pipeline-definitions"))[0];
        var secret = pipeline.GetProperty("variables").EnumerateArray().Single(variable => Text(variable, "name") == "NUGET_TOKEN");
        // The secret's value comes back as JSON null while hasValue stays true, so the stored
        // value is not exposed.
        Assert.Equal((JsonValueKind.Null, true), (secret.GetProperty("value").ValueKind, secret.GetProperty("hasValue").GetBoolean()));
        // The update sends an empty value for the secret and adds a plain variable that can be
        // overridden.
        var updated = await Send(client, Put, $"{repo}/pipeline-definitions/{pipeline.GetProperty("id")}", new
        {
            name = "CI/CD ERP", workflowFileName = "ci-cd.yml", defaultReference = "master", enabled = true,
            variables = new[] { new { name = "NUGET_TOKEN", value = "", scope = "Pipeline", isSecret = true, allowOverride = false },
                                new { name = "DOTNET_VERSION", value = "10.0", scope = "Pipeline", isSecret = false, allowOverride = true } }
        });
        // Each update of the definition raises its revision by exactly one. Sending an empty
        // secret value still leaves hasValue true.
        Assert.Equal(pipeline.GetProperty("revision").GetInt32() + 1, updated.GetProperty("revision").GetInt32());
        Assert.True(updated.GetProperty("variables")[0].GetProperty("hasValue").GetBoolean());

        var release = await Send(client, Post, $"{repo}/releases", new { releaseDefinitionId = definitionId, reference = "master", sourceCommitSha = await HeadAsync(client, repo) });
        var releaseId = release.GetProperty("id").GetInt64();
        // Deploying to Production is refused with 409. Production stages require approval when
        // ReleaseDefinitionAsync creates the definition.
        await Send(client, Post, $"{repo}/releases/{releaseId}/deploy", new { environment = "Production", component = "Backend" }, HttpStatusCode.Conflict);
        await Send(client, Post, $"{repo}/releases/{releaseId}/deploy", new { environment = "Homologation", component = "Backend" });

        // Single picks this release, then its one Homologation Backend stage. That stage must be
        // queued.
        var stage = (await Send(client, Get, $"{repo}/releases")).EnumerateArray().Single(item => item.GetProperty("id").GetInt64() == releaseId)
            .GetProperty("stages").EnumerateArray().Single(item => Text(item, "environment") == "Homologation" && Text(item, "component") == "Backend");
        Assert.Equal("queued", Text(stage, "status"));
        // The stage's pipeline run log must contain the pipeline variable and the release name.
        var log = Text(await Send(client, Get, $"{repo}/pipelines/runs/{stage.GetProperty("pipelineRunId")}/log"), "content");
        Assert.Contains("\"DOTNET_VERSION\": \"10.0\"", log);
        Assert.Contains($"\"release_name\": \"{Text(release, "name")}\"", log);
    }

    [Fact]
    public async Task Access_is_granted_to_a_company_user_and_revoked()
    {
        var (client, repo) = await DemoAsync();
        // repo is Root, a slash and the id, so skipping Root.Length + 1 characters leaves only the
        // id digits.
        var repositoryId = long.Parse(repo[(Root.Length + 1)..]);
        var email = $"{Unique("dev")}@mail.example";
        // The user is created with no roles and then updated once with the same data before access
        // is granted.
        var user = await Send(client, Post, "/api/Admin/user/create", new { name = "Bruno Lima", email, active = true, roleIds = Array.Empty<long>() }, HttpStatusCode.Created);
        await Send(client, Put, "/api/Admin/user/update", new { userIdentifier = Text(user, "userIdentifier"), name = "Bruno Lima", email, active = true, roleIds = Array.Empty<long>() });
        var userId = user.GetProperty("id").GetInt64();

        // Granting the Contributor profile answers with the repository full name and the user's
        // email.
        var access = await Send(client, Put, "/api/devops/access", new { repositoryId, userId, accessProfile = "Contributor", canView = true, canContribute = true });
        Assert.Equal(("belnero/belnero-erp-demo", email), (Text(access, "repositoryName"), Text(access, "userEmail")));

        // The invitation token is read from the mail log so that the new user can set a password
        // and log in.
        await Send(api.Anonymous(), Post, "/api/User/confirm-invitation", new { token = await UserTests.InvitationTokenAsync(email), password = "Bruno@12345", confirmPassword = "Bruno@12345" });
        // The Custom profile grants only viewing, viewing pipelines and running pipelines.
        await Send(client, Put, "/api/devops/access", new { repositoryId, userId, accessProfile = "Custom", canView = true, canViewPipelines = true, canRunPipeline = true });
        var developer = await api.LoginAsync(email, "Bruno@12345");
        var workflow = $"{Unique("deploy")}.yml";
        await SaveFileAsync(client, repo, $".forgejo/workflows/{workflow}", "on: workflow_dispatch", "Adiciona deploy");
        var dispatch = new { workflowFileName = workflow, reference = "master", inputs = new { environment = "development" } };
        // The developer may dispatch the new workflow and override its environment input.
        await Send(developer, Post, $"{repo}/pipelines/dispatch", dispatch);
        await Send(client, Post, $"{repo}/pipeline-definitions", new
        {
            name = workflow, workflowFileName = workflow, defaultReference = "master", enabled = true,
            variables = new[] { new { name = "environment", value = "production", scope = "Pipeline", isSecret = false, allowOverride = false } }
        });
        // After a pipeline definition for the workflow fixes "environment" as not overridable, the
        // same dispatch is refused with 403.
        await Send(developer, Post, $"{repo}/pipelines/dispatch", dispatch, HttpStatusCode.Forbidden);
        Assert.Contains((await Send(client, Get, "/api/devops/access")).GetProperty("assignments").EnumerateArray(), item => item.GetProperty("userId").GetInt64() == userId);

        // Revoking access removes the user from the assignment list.
        await Send(client, Delete, $"/api/devops/access/{repositoryId}/{userId}");
        Assert.DoesNotContain((await Send(client, Get, "/api/devops/access")).GetProperty("assignments").EnumerateArray(), item => item.GetProperty("userId").GetInt64() == userId);
    }

    [Fact]
    public async Task An_unknown_repository_answers_not_found()
    {
        var client = await api.AdminClientAsync();
        // An id with no repository answers 404, and the problem title names the current company.
        var answer = await Send(client, Get, $"{Root}/999999/branches", expected: HttpStatusCode.NotFound);
        Assert.Equal("Repositorio nao encontrado para a empresa atual.", Text(answer, "title"));
    }
}
