/*
 * Calls a Forgejo server's REST API v1 for repositories, files, commits, branches, pull requests,
 * tags and Actions workflows, runs, runners and artifacts. Every call funnels through SendAsync.
 * It refuses to run without a base URL and token, and it turns HTTP errors, timeouts and network
 * failures into GitProviderException with an HTTP status code. JsonAsync parses the response body.
 * Small readers then pull values by dotted path and fall back to empty, zero, false or null when a
 * field is absent. Lists either read one page chosen by the caller or walk every page through
 * AllPagesAsync.
 */
using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Belnero.Backend.Domain.Models.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Shared.Request.DevOps;
using Microsoft.Extensions.Options;

namespace Belnero.Backend.Infrastructure.Services.DevOps;

public sealed partial class ForgejoGitProvider : IGitProvider
{
    /// <summary>
    /// AllPagesAsync treats any page shorter than this as the last one, so a server that returns
    /// fewer items per page than asked ends the walk after page one.
    /// </summary>
    private const int PageLimit = 50;
    private static readonly JsonSerializerOptions BodyOptions = new();
    private readonly HttpClient _http;
    private readonly ForgejoOptions _options;

    /// <summary>
    /// The constructor changes the injected HttpClient itself. HttpClient rejects changes to
    /// Timeout or BaseAddress after its first request, so the instance must not have sent a request
    /// yet.
    /// </summary>
    public ForgejoGitProvider(HttpClient http, IOptions<ForgejoOptions> options)
    {
        _http = http;
        _options = options.Value;
        // A TimeoutSeconds of zero or less falls back to 30 seconds.
        _http.Timeout = TimeSpan.FromSeconds(_options.TimeoutSeconds > 0 ? _options.TimeoutSeconds : 30);
        // When unconfigured, no base address or token is set, and SendAsync throws before any
        // request is made.
        if (!Configured) return;
        // Relative paths such as repos/x/y resolve under api/v1/ only because the base ends with a
        // slash. TrimEnd stops a BaseUrl that already ends in a slash from producing a double
        // slash.
        _http.BaseAddress = new Uri(_options.BaseUrl.TrimEnd('/') + "/api/v1/");
        _http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("token", _options.ApiToken);
    }

    private bool Configured => !string.IsNullOrWhiteSpace(_options.BaseUrl) && !string.IsNullOrWhiteSpace(_options.ApiToken);

    /// <summary>
    /// Reports configuration only, without contacting the server; a blank base URL or owner comes
    /// back as null.
    /// </summary>
    public GitProviderStatus Status => new("Forgejo", Configured, NullIfEmpty(_options.BaseUrl), NullIfEmpty(_options.DefaultOwner), _options.OwnerKind);

    /// <summary>
    /// OwnerKind picks the users or orgs path, and every page is gathered before the repositories
    /// are mapped.
    /// </summary>
    public async Task<IReadOnlyList<GitProviderRepository>> ListRepositoriesAsync(CancellationToken ct = default) =>
        (await AllPagesAsync($"{(IsUserOwner ? "users" : "orgs")}/{Escape(_options.DefaultOwner)}/repos", ct)).Select(MapRepository).ToList();

    /// <summary>
    /// For a User owner the request goes to user/repos, a path that does not include DefaultOwner;
    /// for an organization it goes under DefaultOwner. Only the name is trimmed.
    /// </summary>
    public async Task<GitProviderRepository> CreateRepositoryAsync(RequestCreateDevOpsRepository request, CancellationToken ct = default) =>
        MapRepository(await JsonAsync(HttpMethod.Post, IsUserOwner ? "user/repos" : $"orgs/{Escape(_options.DefaultOwner)}/repos", new
        {
            name = request.Name.Trim(),
            description = request.Description,
            @private = request.IsPrivate,
            default_branch = request.DefaultBranch,
            auto_init = request.Initialize
        }, ct));

    public async Task<IReadOnlyList<GitTreeEntry>> ListFilesAsync(string owner, string repository, string path, string reference, CancellationToken ct = default)
    {
        var result = await JsonAsync(HttpMethod.Get, $"{Repo(owner, repository)}/contents/{EscapePath(path)}?ref={Escape(reference)}", null, ct);
        // The contents endpoint answers a directory with an array and a file with a single object.
        // Wrapping the object keeps the result a list either way, and an empty path lists the
        // repository root.
        var items = result.ValueKind == JsonValueKind.Array ? result.EnumerateArray().ToList() : [result];
        return items.Select(item => new GitTreeEntry(Text(item, "name"), Text(item, "path"), Text(item, "type"), Text(item, "sha"),
            Number(item, "size"), Str(item, "download_url"), Str(item, "html_url"))).ToList();
    }

    public async Task<GitFileContent> GetFileAsync(string owner, string repository, string path, string reference, CancellationToken ct = default)
    {
        // Checked before any request, so a blank path fails with 422 instead of requesting the
        // repository root.
        Required(path, "Informe o caminho do arquivo.");
        var item = await JsonAsync(HttpMethod.Get, $"{Repo(owner, repository)}/contents/{EscapePath(path)}?ref={Escape(reference)}", null, ct);
        // The content field is Base64; it is decoded and read as UTF-8 text, and a missing size
        // becomes 0.
        return new GitFileContent(Text(item, "name"), Text(item, "path"), Text(item, "sha"), Number(item, "size") ?? 0,
            Encoding.UTF8.GetString(Convert.FromBase64String(Text(item, "content"))), Str(item, "download_url"), Str(item, "html_url"));
    }

    /// <summary>
    /// No Sha means a new file, sent with POST; a Sha means replacing that version, sent with PUT.
    /// Null content writes an empty file, and a blank Sha is sent as null.
    /// </summary>
    public Task SaveFileAsync(string owner, string repository, RequestSaveRepositoryFile request, CancellationToken ct = default) =>
        JsonAsync(string.IsNullOrWhiteSpace(request.Sha) ? HttpMethod.Post : HttpMethod.Put, $"{Repo(owner, repository)}/contents/{EscapePath(request.Path)}", new
        {
            content = Convert.ToBase64String(Encoding.UTF8.GetBytes(request.Content ?? string.Empty)),
            message = request.CommitMessage,
            branch = request.Branch,
            sha = string.IsNullOrWhiteSpace(request.Sha) ? null : request.Sha
        }, ct);

    public Task DeleteFileAsync(string owner, string repository, RequestDeleteRepositoryFile request, CancellationToken ct = default) =>
        JsonAsync(HttpMethod.Delete, $"{Repo(owner, repository)}/contents/{EscapePath(request.Path)}",
            new { message = request.CommitMessage, branch = request.Branch, sha = request.Sha }, ct);

    public async Task<IReadOnlyList<GitCommitSummary>> ListCommitsAsync(string owner, string repository, string reference, string path, int page, int pageSize, CancellationToken ct = default)
    {
        // Reads one page only, with page and pageSize passed through unchanged. The path filter is
        // added only when a path is given.
        var query = $"sha={Escape(reference)}&page={page}&limit={pageSize}" + (string.IsNullOrWhiteSpace(path) ? string.Empty : $"&path={Escape(path)}");
        var result = await JsonAsync(HttpMethod.Get, $"{Repo(owner, repository)}/commits?{query}", null, ct);
        return result.EnumerateArray().Select(item => new GitCommitSummary(Text(item, "sha"), Text(item, "commit.message"), Text(item, "commit.author.name"),
            Text(item, "commit.author.email"), Date(item, "commit.author.date"), Str(item, "html_url"))).ToList();
    }

    /// <summary>
    /// IsDefault is an exact, case-sensitive match of each name against the caller's defaultBranch,
    /// and the head sha is read from commit.id.
    /// </summary>
    public async Task<IReadOnlyList<GitBranchSummary>> ListBranchesAsync(string owner, string repository, string defaultBranch, CancellationToken ct = default) =>
        (await AllPagesAsync($"{Repo(owner, repository)}/branches", ct)).Select(item => new GitBranchSummary(Text(item, "name"), Text(item, "commit.id"),
            Text(item, "name") == defaultBranch, Flag(item, "protected"), Date(item, "commit.timestamp"))).ToList();

    public Task CreateBranchAsync(string owner, string repository, RequestCreateGitBranch request, CancellationToken ct = default) =>
        JsonAsync(HttpMethod.Post, $"{Repo(owner, repository)}/branches", new { new_branch_name = request.Name, old_branch_name = request.SourceBranch }, ct);

    public Task DeleteBranchAsync(string owner, string repository, string branch, CancellationToken ct = default)
    {
        Required(branch, "Informe o nome da branch.");
        // Escape encodes the slash too, so a branch such as feature/x travels as the single
        // segment feature%2Fx.
        return JsonAsync(HttpMethod.Delete, $"{Repo(owner, repository)}/branches/{Escape(branch)}", null, ct);
    }

    public async Task<IReadOnlyList<GitPullRequestSummary>> ListPullRequestsAsync(string owner, string repository, string state, int page, int pageSize, CancellationToken ct = default) =>
        (await JsonAsync(HttpMethod.Get, $"{Repo(owner, repository)}/pulls?state={Escape(state)}&page={page}&limit={pageSize}", null, ct))
            .EnumerateArray().Select(MapPullRequest).ToList();

    public async Task<GitPullRequestSummary> CreatePullRequestAsync(string owner, string repository, RequestCreatePullRequest request, CancellationToken ct = default) =>
        MapPullRequest(await JsonAsync(HttpMethod.Post, $"{Repo(owner, repository)}/pulls",
            new { title = request.Title, body = request.Description, head = request.SourceBranch, @base = request.TargetBranch }, ct));

    /// <summary>
    /// Do, MergeTitleField and MergeMessageField are sent with exactly this casing, because
    /// BodyOptions keeps names as declared.
    /// </summary>
    public Task MergePullRequestAsync(string owner, string repository, long number, RequestMergePullRequest request, CancellationToken ct = default) =>
        JsonAsync(HttpMethod.Post, $"{Repo(owner, repository)}/pulls/{number}/merge", new
        {
            Do = request.MergeMethod,
            MergeTitleField = request.CommitTitle,
            MergeMessageField = request.CommitMessage,
            delete_branch_after_merge = request.DeleteSourceBranch
        }, ct);

    public async Task<IReadOnlyList<GitTagSummary>> ListTagsAsync(string owner, string repository, int page, int pageSize, CancellationToken ct = default) =>
        (await JsonAsync(HttpMethod.Get, $"{Repo(owner, repository)}/tags?page={page}&limit={pageSize}", null, ct))
            .EnumerateArray().Select(item => new GitTagSummary(Text(item, "name"), Text(item, "commit.sha"), Str(item, "message"))).ToList();

    public Task CreateTagAsync(string owner, string repository, RequestCreateGitTag request, CancellationToken ct = default) =>
        JsonAsync(HttpMethod.Post, $"{Repo(owner, repository)}/tags", new { tag_name = request.Name, target = request.Target, message = request.Message }, ct);

    public Task DeleteTagAsync(string owner, string repository, string tag, CancellationToken ct = default)
    {
        Required(tag, "Informe o nome da tag.");
        return JsonAsync(HttpMethod.Delete, $"{Repo(owner, repository)}/tags/{Escape(tag)}", null, ct);
    }

    /// <summary>
    /// Lists only the top level of .forgejo/workflows at the given reference. A 404 means the
    /// directory is absent and yields an empty list; any other failure propagates.
    /// </summary>
    public async Task<IReadOnlyList<GitPipelineWorkflow>> ListWorkflowsAsync(string owner, string repository, string reference, CancellationToken ct = default)
    {
        IReadOnlyList<GitTreeEntry> files;
        try
        {
            files = await ListFilesAsync(owner, repository, ".forgejo/workflows", reference, ct);
        }
        catch (GitProviderException exception) when (exception.StatusCode == (int)HttpStatusCode.NotFound)
        {
            return [];
        }
        // Keeps .yml and .yaml files in any letter case. The display name drops the extension, so
        // Build.YAML becomes Build.
        return files.Where(file => file.Type == "file" && (file.Name.EndsWith(".yml", StringComparison.OrdinalIgnoreCase) || file.Name.EndsWith(".yaml", StringComparison.OrdinalIgnoreCase)))
            .Select(file => new GitPipelineWorkflow(Path.GetFileNameWithoutExtension(file.Name), file.Name, file.Path, file.WebUrl)).ToList();
    }

    public async Task<IReadOnlyList<GitPipelineRun>> ListPipelineRunsAsync(string owner, string repository, int page, int pageSize, CancellationToken ct = default)
    {
        var result = await JsonAsync(HttpMethod.Get, $"{Repo(owner, repository)}/actions/runs?page={page}&limit={pageSize}", null, ct);
        // Runs sit under workflow_runs, and a missing array yields no runs. Status is lowercased,
        // and an unparseable created time becomes DateTimeOffset.MinValue. The correlation value
        // is the first CorrelationPattern match in the title, or an empty string when nothing
        // matches.
        return Items(result, "workflow_runs").Select(item => new GitPipelineRun(Number(item, "id") ?? 0, Text(item, "status").ToLowerInvariant(), Str(item, "html_url"),
            Date(item, "created") ?? DateTimeOffset.MinValue, Date(item, "updated"), Text(item, "workflow_id"), Text(item, "title"), Text(item, "commit_sha"),
            CorrelationPattern().Match(Text(item, "title")).Value, Str(item, "event"), Str(item, "ref"))).ToList();
    }

    /// <summary>
    /// Calls SendAsync directly because the log is plain text rather than JSON; the bytes are
    /// decoded as UTF-8.
    /// </summary>
    public async Task<GitPipelineRunLog> GetPipelineRunLogAsync(string owner, string repository, long runId, CancellationToken ct = default) =>
        new(runId, Encoding.UTF8.GetString(await SendAsync(HttpMethod.Get, $"{Repo(owner, repository)}/actions/runs/{runId}/logs", null, ct)));

    /// <summary>
    /// The runners response is read as a bare array, and a JSON null label becomes an empty string.
    /// </summary>
    public async Task<IReadOnlyList<GitPipelineAgent>> ListPipelineAgentsAsync(string owner, string repository, CancellationToken ct = default) =>
        (await JsonAsync(HttpMethod.Get, $"{Repo(owner, repository)}/actions/runners", null, ct)).EnumerateArray().Select(item => new GitPipelineAgent(
            Number(item, "id") ?? 0, Text(item, "name"), Str(item, "description"), Text(item, "status"), Str(item, "version"), Flag(item, "ephemeral"),
            Items(item, "labels").Select(label => label.GetString() ?? string.Empty).ToList())).ToList();

    public async Task<GitPipelineAgentRegistration> RegisterPipelineAgentAsync(string owner, string repository, string name, string description, bool ephemeral, CancellationToken ct = default)
    {
        // Returns the id, uuid and token from the creation response, with a missing id mapped to
        // 0.
        var item = await JsonAsync(HttpMethod.Post, $"{Repo(owner, repository)}/actions/runners", new { name, description, ephemeral }, ct);
        return new GitPipelineAgentRegistration(Number(item, "id") ?? 0, Str(item, "uuid"), Text(item, "token"));
    }

    /// <summary>
    /// Artifacts sit under an artifacts array. The run id is nested at workflow_run.id and stays
    /// null when absent.
    /// </summary>
    public async Task<IReadOnlyList<GitPipelineArtifact>> ListPipelineArtifactsAsync(string owner, string repository, CancellationToken ct = default) =>
        Items(await JsonAsync(HttpMethod.Get, $"{Repo(owner, repository)}/actions/artifacts", null, ct), "artifacts").Select(item => new GitPipelineArtifact(
            Number(item, "id") ?? 0, Text(item, "name"), Number(item, "size_in_bytes") ?? 0, Number(item, "workflow_run.id"), Flag(item, "expired"),
            Date(item, "created_at"), Date(item, "expires_at"))).ToList();

    public Task DispatchWorkflowAsync(string owner, string repository, RequestDispatchDevOpsPipeline request, CancellationToken ct = default) =>
        JsonAsync(HttpMethod.Post, $"{Repo(owner, repository)}/actions/workflows/{Escape(request.WorkflowFileName)}/dispatches",
            new { @ref = request.Reference, inputs = request.Inputs }, ct);

    public Task CancelPipelineRunAsync(string owner, string repository, long runId, CancellationToken ct = default) =>
        JsonAsync(HttpMethod.Post, $"{Repo(owner, repository)}/actions/runs/{runId}/cancel", null, ct);

    public async Task<GitPipelineArtifactArchive> DownloadPipelineArtifactAsync(string owner, string repository, long artifactId, CancellationToken ct = default)
    {
        // Metadata is fetched only to name the archive, and if that call fails the zip is never
        // requested. An artifact named build yields build.zip.
        var artifact = await JsonAsync(HttpMethod.Get, $"{Repo(owner, repository)}/actions/artifacts/{artifactId}", null, ct);
        var content = await SendAsync(HttpMethod.Get, $"{Repo(owner, repository)}/actions/artifacts/{artifactId}/zip", null, ct);
        return new GitPipelineArtifactArchive($"{Text(artifact, "name")}.zip", content);
    }

    /// <summary>
    /// Any OwnerKind other than User, in any letter case, is treated as an organization; this
    /// includes a blank value.
    /// </summary>
    private bool IsUserOwner => string.Equals(_options.OwnerKind, "User", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Requests pages from 1, each holding PageLimit items, and stops at the first short page. For
    /// example, 120 items take pages of 50, 50 and 20, while exactly 100 items take a third, empty
    /// page. The path must not already contain a query string, and each page must be a JSON array,
    /// or EnumerateArray throws.
    /// </summary>
    private async Task<List<JsonElement>> AllPagesAsync(string path, CancellationToken ct)
    {
        var items = new List<JsonElement>();
        for (var page = 1; ; page++)
        {
            var result = (await JsonAsync(HttpMethod.Get, $"{path}?page={page}&limit={PageLimit}", null, ct)).EnumerateArray().ToList();
            items.AddRange(result);
            if (result.Count < PageLimit) return items;
        }
    }

    private async Task<JsonElement> JsonAsync(HttpMethod method, string path, object? body, CancellationToken ct)
    {
        var content = await SendAsync(method, path, body, ct);
        // An empty body yields a default JsonElement whose ValueKind is Undefined. The readers
        // below treat it as missing, but EnumerateArray throws on it. Clone makes the element
        // independent of the parsed document.
        return content.Length == 0 ? default : JsonDocument.Parse(content).RootElement.Clone();
    }

    private async Task<byte[]> SendAsync(HttpMethod method, string path, object? body, CancellationToken ct)
    {
        // Checking here covers every public call, paged ones included, with a 503 before any
        // network traffic.
        if (!Configured) throw new GitProviderException("Integracao com o Forgejo nao configurada.", (int)HttpStatusCode.ServiceUnavailable);
        using var request = new HttpRequestMessage(method, path) { Content = body is null ? null : JsonContent.Create(body, options: BodyOptions) };
        try
        {
            using var response = await _http.SendAsync(request, ct);
            var content = await response.Content.ReadAsByteArrayAsync(ct);
            // The body is read before the status is checked so that an error response can supply
            // its own message. The GitProviderException thrown next is not caught by the handlers
            // below.
            if (response.IsSuccessStatusCode) return content;
            throw new GitProviderException(ErrorMessage(content) ?? $"Forgejo respondeu {(int)response.StatusCode}.", (int)response.StatusCode);
        }
        catch (TaskCanceledException) when (!ct.IsCancellationRequested)
        {
            // A cancellation the caller did not request is the HttpClient timeout, reported as
            // 504; a cancellation the caller did request passes through unchanged.
            throw new GitProviderException("Tempo esgotado ao chamar o Forgejo.", (int)HttpStatusCode.GatewayTimeout);
        }
        catch (HttpRequestException exception)
        {
            // Connection-level failures become 502 and carry the underlying message.
            throw new GitProviderException($"Falha ao chamar o Forgejo: {exception.Message}", (int)HttpStatusCode.BadGateway);
        }
    }

    /// <summary>
    /// Prefers the JSON message field; valid JSON without a string message returns null, so the
    /// caller falls back to its generic text. A body that fails to parse is returned as raw text,
    /// and an empty body, which also fails to parse, returns null.
    /// </summary>
    private static string? ErrorMessage(byte[] content)
    {
        try
        {
            return Str(JsonDocument.Parse(content).RootElement, "message");
        }
        catch (JsonException)
        {
            return content.Length == 0 ? null : Encoding.UTF8.GetString(content);
        }
    }

    /// <summary>
    /// Missing fields map to 0, empty text, null or false rather than throwing.
    /// </summary>
    private static GitProviderRepository MapRepository(JsonElement item) => new(Number(item, "id") ?? 0, Text(item, "owner.login"), Text(item, "name"),
        Text(item, "full_name"), Str(item, "description"), Text(item, "default_branch"), Str(item, "html_url"), Str(item, "clone_url"), Str(item, "ssh_url"),
        Flag(item, "private"));

    /// <summary>
    /// Maps the pull request number, not its id; that number is what MergePullRequestAsync puts in
    /// its path.
    /// </summary>
    private static GitPullRequestSummary MapPullRequest(JsonElement item) => new(Number(item, "number") ?? 0, Text(item, "title"), Str(item, "body"),
        Text(item, "state"), Text(item, "head.ref"), Text(item, "base.ref"), Text(item, "user.login"), Flag(item, "merged"), Flag(item, "mergeable"),
        Str(item, "html_url"), Date(item, "created_at"), Date(item, "updated_at"));

    private static void Required(string? value, string message)
    {
        if (string.IsNullOrWhiteSpace(value)) throw new GitProviderException(message, (int)HttpStatusCode.UnprocessableEntity);
    }

    private static string Repo(string owner, string repository) => $"repos/{Escape(owner)}/{Escape(repository)}";

    /// <summary>
    /// Null becomes an empty segment, and every reserved character, the slash included, is
    /// percent-encoded.
    /// </summary>
    private static string Escape(string? value) => Uri.EscapeDataString(value ?? string.Empty);

    /// <summary>
    /// Trims the outer slashes and escapes each segment, so /docs/a b.md becomes docs/a%20b.md.
    /// Empty inner segments survive, so a//b stays a//b.
    /// </summary>
    private static string EscapePath(string? path) => string.Join('/', (path ?? string.Empty).Trim('/').Split('/').Select(Escape));

    private static string? NullIfEmpty(string value) => string.IsNullOrWhiteSpace(value) ? null : value;

    /// <summary>
    /// Walks a dotted path one property at a time, for example commit.author.name. It returns an
    /// undefined element as soon as a step is not an object or lacks the property. Lookups are
    /// case-sensitive, and a property whose name contains a dot cannot be reached.
    /// </summary>
    private static JsonElement Find(JsonElement item, string path)
    {
        foreach (var part in path.Split('.'))
            if (item.ValueKind != JsonValueKind.Object || !item.TryGetProperty(part, out item)) return default;
        return item;
    }

    /// <summary>
    /// Anything other than an array, a missing value included, yields an empty sequence.
    /// </summary>
    private static IEnumerable<JsonElement> Items(JsonElement item, string path) =>
        Find(item, path) is { ValueKind: JsonValueKind.Array } array ? array.EnumerateArray() : [];

    /// <summary>
    /// Only JSON strings count; a number at the path gives null.
    /// </summary>
    private static string? Str(JsonElement item, string path) => Find(item, path) is { ValueKind: JsonValueKind.String } value ? value.GetString() : null;

    /// <summary>
    /// Unlike Str, this returns numbers as their raw text, so a numeric workflow_id of 42 becomes
    /// 42. Anything else, JSON null included, becomes empty.
    /// </summary>
    private static string Text(JsonElement item, string path) => Find(item, path) switch
    {
        { ValueKind: JsonValueKind.String } value => value.GetString() ?? string.Empty,
        { ValueKind: JsonValueKind.Number } value => value.GetRawText(),
        _ => string.Empty
    };

    /// <summary>
    /// GetInt64 throws FormatException for a number that is not whole or does not fit in a long,
    /// such as 1.5.
    /// </summary>
    private static long? Number(JsonElement item, string path) => Find(item, path) is { ValueKind: JsonValueKind.Number } value ? value.GetInt64() : null;

    /// <summary>
    /// Only a JSON true gives true. False, a missing value, or the string true all give false.
    /// </summary>
    private static bool Flag(JsonElement item, string path) => Find(item, path).ValueKind == JsonValueKind.True;

    /// <summary>
    /// Missing or unparseable text gives null, and AssumeUniversal reads a timestamp without an
    /// offset as UTC.
    /// </summary>
    private static DateTimeOffset? Date(JsonElement item, string path) =>
        DateTimeOffset.TryParse(Str(item, path), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var date) ? date : null;

    /// <summary>
    /// Case-insensitive pattern for the token taken from run titles. It is release, then digits,
    /// two alphanumeric groups and 32 hex digits, all joined by hyphens.
    /// </summary>
    [GeneratedRegex("release-\\d+-[a-z0-9]+-[a-z0-9]+-[0-9a-f]{32}", RegexOptions.IgnoreCase)]
    private static partial Regex CorrelationPattern();
}
