/*
 * Runs browser automations in short-lived Selenium containers that it manages through the Docker
 * Engine HTTP API, and records each run in the database. StartWeatherAsync validates the input,
 * saves a Queued run and starts RunWeatherAsync in the background without awaiting it. The
 * background run creates a container, waits for WebDriver, opens a search page, captures
 * screenshots as frames, reads the result and marks the run finished. Every progress step goes
 * through SaveAsync, which opens a new DI scope, reloads the run, appends to the log and commits.
 * Read methods also create their own scopes, and all queries are filtered by company.
 */
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Automations;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Automations;
using Belnero.Shared.Response.Automations;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Belnero.Backend.Application.UseCases.Automations;

public sealed class AutomationRunner : IAutomationRunner
{
    /// <summary>
    /// The W3C WebDriver key under which find-element responses carry the element reference.
    /// </summary>
    private const string ElementKey = "element-6066-11e4-a52d-4ca8f0a0b0a4";
    private readonly IServiceScopeFactory _scopeFactory;
    private readonly AutomationOptions _options;
    private readonly ILogger<AutomationRunner> _logger;
    /// <summary>
    /// Talks to the Docker Engine over TCP or a Unix socket, depending on DockerEndpoint; see
    /// CreateDockerClient.
    /// </summary>
    private readonly HttpClient _docker;
    /// <summary>
    /// Has no base address, so every WebDriver call passes a full URL; each request is cut off
    /// after 60 seconds.
    /// </summary>
    private readonly HttpClient _webDriver = new() { Timeout = TimeSpan.FromSeconds(60) };

    public AutomationRunner(IServiceScopeFactory scopeFactory, IOptions<AutomationOptions> options, ILogger<AutomationRunner> logger)
    {
        _scopeFactory = scopeFactory;
        _options = options.Value;
        _logger = logger;
        _docker = CreateDockerClient(_options.DockerEndpoint);
    }

    public async Task<IReadOnlyCollection<ResponseAutomationRun>> ListRunsAsync(long companyId, CancellationToken ct)
    {
        using var scope = _scopeFactory.CreateScope();
        var runs = await scope.ServiceProvider.GetRequiredService<IAutomationRepository>().ListRunsAsync(companyId, ct);
        return runs.Select(Map).ToList();
    }

    public async Task<ResponseAutomationRun?> GetRunAsync(Guid runId, long companyId, CancellationToken ct)
    {
        using var scope = _scopeFactory.CreateScope();
        var run = await scope.ServiceProvider.GetRequiredService<IAutomationRepository>().GetRunAsync(runId, companyId, ct);
        return run is null ? null : Map(run);
    }

    /// <summary>
    /// Returns null if the run is not found for the company, the frame number is missing, or the
    /// file is no longer on disk; DownloadName is the file name, such as frame-003.png.
    /// </summary>
    public async Task<AutomationFrameFile?> GetFrameFileAsync(Guid runId, int frameNumber, long companyId, CancellationToken ct)
    {
        using var scope = _scopeFactory.CreateScope();
        var run = await scope.ServiceProvider.GetRequiredService<IAutomationRepository>().GetRunAsync(runId, companyId, ct);
        var frame = run?.Frames.FirstOrDefault(x => x.FrameNumber == frameNumber);
        if (frame is null) return null;
        var path = Path.GetFullPath(frame.FilePath);
        return File.Exists(path) ? new AutomationFrameFile { FilePath = path, ContentType = frame.ContentType, DownloadName = Path.GetFileName(path) } : null;
    }

    public async Task<ResponseAutomationRun> StartWeatherAsync(RequestWeatherAutomation request, AutomationRequestContext context, CancellationToken ct)
    {
        // A null city becomes empty and fails the length check, and surrounding spaces are
        // trimmed: "  Recife " is stored as "Recife".
        var city = request.City?.Trim() ?? string.Empty;
        var errors = new List<(string, string)>();
        if (city.Length is 0 or > 180) errors.Add((nameof(request.City), "Informe a cidade com ate 180 caracteres."));
        if (request.DelaySeconds is < 0 or > 60) errors.Add((nameof(request.DelaySeconds), "A espera deve ficar entre 0 e 60 segundos."));
        // Both checks run before throwing, so one 422 can report the city and the delay together;
        // a delay from 0 to 60 inclusive passes.
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors);

        var run = new AutomationRun
        {
            RunGuid = Guid.NewGuid(),
            CompanyId = context.CompanyId,
            UserIdentifier = context.UserIdentifier,
            UserEmail = context.UserEmail,
            AutomationType = "Weather",
            Status = "Queued",
            City = city,
            InputJson = JsonSerializer.Serialize(new { City = city, request.DelaySeconds }),
            StartedAt = DateTimeOffset.UtcNow
        };
        // The run is committed in its own scope before the background task starts, because
        // SaveAsync looks up the row by RunGuid.
        using (var scope = _scopeFactory.CreateScope())
        {
            await scope.ServiceProvider.GetRequiredService<IAutomationRepository>().AddRunAsync(run, ct);
            await scope.ServiceProvider.GetRequiredService<IUnityOfWork>().CommitAsync();
        }

        // No request token is passed, so the run continues after the HTTP request ends;
        // RunWeatherAsync catches its own exceptions.
        _ = Task.Run(() => RunWeatherAsync(run.RunGuid, city, request.DelaySeconds));
        return Map(run);
    }

    /// <summary>
    /// One timeout token, set by RunTimeoutSeconds, covers every Docker and WebDriver call and
    /// every delay in the run. The logs list starts empty and is written again in full on each
    /// save.
    /// </summary>
    private async Task RunWeatherAsync(Guid runGuid, string city, int delaySeconds)
    {
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(_options.RunTimeoutSeconds));
        var ct = timeout.Token;
        var logs = new List<string>();
        string? containerId = null, endpoint = null, session = null;
        var frames = 0;
        try
        {
            var name = $"belnero-automation-{runGuid:N}";
            await SaveAsync(runGuid, logs, "Criando container do navegador.", r => { r.Status = "Running"; r.ContainerName = name; });
            // An empty HostPort lets Docker pick a free host port, so the real ports are read back
            // after start.
            var ports = new JsonObject { ["4444/tcp"] = Binding(), ["7900/tcp"] = Binding() };
            var created = await SendAsync(_docker, HttpMethod.Post, $"containers/create?name={name}", new JsonObject
            {
                ["Image"] = _options.SeleniumImage,
                ["ExposedPorts"] = new JsonObject { ["4444/tcp"] = new JsonObject(), ["7900/tcp"] = new JsonObject() },
                ["HostConfig"] = new JsonObject { ["ShmSize"] = _options.ShmSizeBytes, ["NetworkMode"] = _options.DockerNetwork, ["PortBindings"] = ports }
            }, ct);
            containerId = created!["Id"]!.GetValue<string>();
            await SendAsync(_docker, HttpMethod.Post, $"containers/{containerId}/start", null, ct);
            // The container is inspected after start to learn which host ports were published.
            var published = (await SendAsync(_docker, HttpMethod.Get, $"containers/{containerId}/json", null, ct))!["NetworkSettings"]?["Ports"];
            var selenium = published?["4444/tcp"]?[0] ?? throw new InvalidOperationException("O container nao publicou a porta do WebDriver.");
            endpoint = $"http://{selenium["HostIp"]}:{selenium["HostPort"]}/";
            var viewer = published?["7900/tcp"]?[0]?["HostPort"];
            await SaveAsync(runGuid, logs, $"Container {containerId} iniciado; WebDriver em {endpoint}.", r =>
            {
                r.ContainerId = containerId;
                r.SeleniumEndpoint = endpoint;
                // The viewer link uses PublicViewerHost, not the bound IP, and stays null when
                // port 7900 was not published.
                r.LiveViewerUrl = viewer is null ? null : $"http://{_options.PublicViewerHost}:{viewer}/?autoconnect=1&resize=scale";
            });

            await WaitReadyAsync(endpoint, ct);
            var newSession = await SendAsync(_webDriver, HttpMethod.Post, endpoint + "session", new JsonObject
            {
                ["capabilities"] = new JsonObject { ["alwaysMatch"] = new JsonObject { ["browserName"] = "chrome" } }
            }, ct);
            // The trailing slash lets WebDriver commands be appended directly, as in session +
            // "url".
            session = $"{endpoint}session/{newSession!["value"]!["sessionId"]}/";
            var url = $"https://www.google.com/search?hl=pt-BR&q={Uri.EscapeDataString("temperatura " + city)}";
            await SaveAsync(runGuid, logs, $"Abrindo {url}.");
            string? navigationError = null;
            // A failed navigation does not end the run: the message is kept, frames are still
            // captured and reading is skipped.
            try { await SendAsync(_webDriver, HttpMethod.Post, session + "url", new JsonObject { ["url"] = url }, ct); }
            catch (HttpRequestException ex) { navigationError = ex.Message; await SaveAsync(runGuid, logs, $"Falha ao abrir a pagina: {ex.Message}"); }

            // The do-while always takes at least one frame. It stops once the delay has passed or
            // the count reaches RecordingMaxFrames - 1, which leaves room for the final frame.
            // With a maximum of 10 it stops at 9, and the "Resultado lido" capture becomes frame
            // 10.
            var until = DateTimeOffset.UtcNow.AddSeconds(delaySeconds);
            do
            {
                frames = await CaptureAsync(runGuid, session, frames, $"Pesquisa de temperatura em {city}", logs, ct);
                await Task.Delay(TimeSpan.FromSeconds(_options.RecordingCaptureIntervalSeconds), ct);
            } while (DateTimeOffset.UtcNow < until && frames < _options.RecordingMaxFrames - 1);

            var temperature = navigationError is null ? await ReadTextAsync(session, "#wob_tm", ct) : null;
            var condition = navigationError is null ? await ReadTextAsync(session, "#wob_dc", ct) : null;
            var location = navigationError is null ? await ReadTextAsync(session, "#wob_loc", ct) : null;
            frames = await CaptureAsync(runGuid, session, frames, "Resultado lido", logs, ct);
            // A navigation error takes priority; otherwise only a missing temperature counts as
            // failure, and condition or location may still be null.
            var error = navigationError ?? (temperature is null ? "A temperatura nao foi encontrada na pagina." : null);
            await SaveAsync(runGuid, logs, error is null ? $"Temperatura lida: {temperature} C, {condition}." : $"Automacao encerrada sem resultado: {error}", r =>
            {
                r.Temperature = temperature;
                r.Condition = condition;
                r.Location = location;
                r.Source = "Google";
                r.Summary = error is null ? $"{location ?? city}: {temperature} C, {condition}" : null;
                Finish(r, error);
            });
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Automacao {RunGuid} falhou", runGuid);
            // A cancellation here is reported with the fixed timeout message; this includes a
            // request that hits the 60-second HttpClient timeout, since that also throws an
            // OperationCanceledException. If this save also fails, the error is only logged and
            // the run row keeps its last status.
            try { await SaveAsync(runGuid, logs, $"Falha: {ex.Message}", r => Finish(r, ex is OperationCanceledException ? "Tempo limite da automacao excedido." : ex.Message)); }
            catch (Exception saveError) { _logger.LogError(saveError, "Nao foi possivel registrar a falha da automacao {RunGuid}", runGuid); }
        }
        finally
        {
            // Cleanup uses CancellationToken.None so it still runs after the timeout token has
            // fired.
            if (session is not null) await IgnoreErrors(() => SendAsync(_webDriver, HttpMethod.Delete, session.TrimEnd('/'), null, CancellationToken.None));
            // Not awaited: the container is removed by force after CleanupDelaySeconds, once this
            // method has already returned.
            if (containerId is not null) _ = RemoveContainerLaterAsync(containerId);
        }
    }

    private JsonArray Binding() => [new JsonObject { ["HostIp"] = _options.NoVncHostIp, ["HostPort"] = "" }];

    private static void Finish(AutomationRun run, string? error)
    {
        run.Status = error is null ? "Completed" : "Failed";
        // The message is cut to its first 2000 characters; a 2500-character error keeps only
        // those.
        run.ErrorMessage = error?.Length > 2000 ? error[..2000] : error;
        run.CompletedAt = DateTimeOffset.UtcNow;
    }

    /// <summary>
    /// Polls the status endpoint once a second until value.ready is true. Connection errors before
    /// the deadline are swallowed and retried; after the deadline an error propagates as is, and a
    /// not-ready reply raises TimeoutException.
    /// </summary>
    private async Task WaitReadyAsync(string endpoint, CancellationToken ct)
    {
        var until = DateTimeOffset.UtcNow.AddSeconds(_options.SeleniumStartupTimeoutSeconds);
        while (true)
        {
            try
            {
                var status = await SendAsync(_webDriver, HttpMethod.Get, endpoint + "status", null, ct);
                if (status?["value"]?["ready"]?.GetValue<bool>() == true) return;
            }
            catch (HttpRequestException) when (DateTimeOffset.UtcNow < until) { }
            if (DateTimeOffset.UtcNow >= until) throw new TimeoutException("O WebDriver nao ficou pronto a tempo.");
            await Task.Delay(1000, ct);
        }
    }

    /// <summary>
    /// The frame count is passed in and returned, so the caller threads it through; once the
    /// maximum is reached nothing is captured and the count comes back unchanged.
    /// </summary>
    private async Task<int> CaptureAsync(Guid runGuid, string session, int frames, string caption, List<string> logs, CancellationToken ct)
    {
        if (frames >= _options.RecordingMaxFrames) return frames;
        var shot = await SendAsync(_webDriver, HttpMethod.Get, session + "screenshot", null, ct);
        var bytes = Convert.FromBase64String(shot!["value"]!.GetValue<string>());
        var number = frames + 1;
        // Frames go to RecordingRootPath/<run guid without hyphens>/frame-NNN.png, padded to three
        // digits, so frame 12 becomes frame-012.png.
        var path = Path.GetFullPath(Path.Combine(_options.RecordingRootPath, runGuid.ToString("N"), $"frame-{number:000}.png"));
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        await File.WriteAllBytesAsync(path, bytes, ct);
        var frame = new AutomationRunFrame { FrameNumber = number, CapturedAt = DateTimeOffset.UtcNow, Caption = caption, FilePath = path, ContentType = "image/png", ByteSize = bytes.Length };
        // The frame row and the new RecordingFrameCount are saved in the same commit.
        await SaveAsync(runGuid, logs, $"Quadro {number} gravado.", r => r.RecordingFrameCount = number, frame);
        return number;
    }

    /// <summary>
    /// Returns null when WebDriver answers with an error status, as when no element matches the
    /// selector; other exceptions propagate.
    /// </summary>
    private async Task<string?> ReadTextAsync(string session, string selector, CancellationToken ct)
    {
        try
        {
            var found = await SendAsync(_webDriver, HttpMethod.Post, session + "element", new JsonObject { ["using"] = "css selector", ["value"] = selector }, ct);
            var text = await SendAsync(_webDriver, HttpMethod.Get, $"{session}element/{found!["value"]![ElementKey]}/text", null, ct);
            return text?["value"]?.GetValue<string>();
        }
        catch (HttpRequestException)
        {
            return null;
        }
    }

    /// <summary>
    /// Each call uses a new scope and unit of work, so it does not depend on any request scope from
    /// the background thread. It throws if the run row is gone, and it links the frame to the run's
    /// database Id before adding it.
    /// </summary>
    private async Task SaveAsync(Guid runGuid, List<string> logs, string message, Action<AutomationRun>? change = null, AutomationRunFrame? frame = null)
    {
        // Timestamps are UTC with seconds only, such as "14:03:27 Quadro 2 gravado.".
        logs.Add($"{DateTimeOffset.UtcNow:HH:mm:ss} {message}");
        using var scope = _scopeFactory.CreateScope();
        var repository = scope.ServiceProvider.GetRequiredService<IAutomationRepository>();
        var run = await repository.GetRunForUpdateAsync(runGuid) ?? throw new InvalidOperationException($"Execucao {runGuid} nao encontrada.");
        change?.Invoke(run);
        run.LogsJson = JsonSerializer.Serialize(logs);
        repository.UpdateRun(run);
        if (frame is not null)
        {
            frame.AutomationRunId = run.Id;
            await repository.AddFrameAsync(frame);
        }
        await scope.ServiceProvider.GetRequiredService<IUnityOfWork>().CommitAsync();
    }

    private async Task RemoveContainerLaterAsync(string containerId)
    {
        await Task.Delay(TimeSpan.FromSeconds(_options.CleanupDelaySeconds));
        await IgnoreErrors(() => SendAsync(_docker, HttpMethod.Delete, $"containers/{containerId}?force=true", null, CancellationToken.None));
    }

    private async Task IgnoreErrors(Func<Task> action)
    {
        try { await action(); }
        catch (Exception ex) { _logger.LogWarning(ex, "Falha ao liberar recursos da automacao"); }
    }

    /// <summary>
    /// Sends an optional JSON body and returns the parsed reply, or null when the body is empty, as
    /// with Docker's 204 on start. On a non-success status it throws HttpRequestException as
    /// "status: message", taking the message from WebDriver's value.message, then from a top-level
    /// message, then from the raw body; a body that does not start with '{' is parsed as {}.
    /// </summary>
    private static async Task<JsonNode?> SendAsync(HttpClient client, HttpMethod method, string uri, JsonNode? body, CancellationToken ct)
    {
        using var request = new HttpRequestMessage(method, uri);
        if (body is not null) request.Content = new StringContent(body.ToJsonString(), System.Text.Encoding.UTF8, "application/json");
        using var response = await client.SendAsync(request, ct);
        var content = await response.Content.ReadAsStringAsync(ct);
        if (!response.IsSuccessStatusCode)
        {
            var message = JsonNode.Parse(string.IsNullOrWhiteSpace(content) || content[0] != '{' ? "{}" : content);
            throw new HttpRequestException($"{(int)response.StatusCode}: {message?["value"]?["message"] ?? message?["message"] ?? content}");
        }
        return string.IsNullOrWhiteSpace(content) ? null : JsonNode.Parse(content);
    }

    private static HttpClient CreateDockerClient(string endpoint)
    {
        if (!endpoint.StartsWith("unix://", StringComparison.OrdinalIgnoreCase))
            return new HttpClient { BaseAddress = Uri.TryCreate(endpoint.TrimEnd('/') + "/", UriKind.Absolute, out var uri) ? uri : null };
        var socketEndPoint = new UnixDomainSocketEndPoint(endpoint["unix://".Length..]);
        var handler = new SocketsHttpHandler
        {
            ConnectCallback = async (_, ct) =>
            {
                var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                await socket.ConnectAsync(socketEndPoint, ct);
                return new NetworkStream(socket, ownsSocket: true);
            }
        };
        return new HttpClient(handler) { BaseAddress = new Uri("http://localhost/") };
    }

    /// <summary>
    /// Logs are read back from LogsJson, with a null result giving an empty list. Frames are
    /// ordered by number and each gets the API path used to fetch its image.
    /// </summary>
    private static ResponseAutomationRun Map(AutomationRun run) => new()
    {
        RunId = run.RunGuid,
        AutomationType = run.AutomationType,
        Status = run.Status,
        City = run.City,
        Temperature = run.Temperature,
        Condition = run.Condition,
        Location = run.Location,
        Summary = run.Summary,
        Source = run.Source,
        ErrorMessage = run.ErrorMessage,
        LiveViewerUrl = run.LiveViewerUrl,
        Logs = JsonSerializer.Deserialize<List<string>>(run.LogsJson) ?? [],
        RecordingFrameCount = run.RecordingFrameCount,
        StartedAt = run.StartedAt,
        CompletedAt = run.CompletedAt,
        Frames = run.Frames.OrderBy(x => x.FrameNumber).Select(x => new ResponseAutomationRunFrame
        {
            FrameNumber = x.FrameNumber,
            Caption = x.Caption,
            CapturedAt = x.CapturedAt,
            Url = $"/api/automations/runs/{run.RunGuid}/frames/{x.FrameNumber}"
        }).ToList()
    };
}
