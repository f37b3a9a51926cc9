/*
 * Accepts log entries from the front end without authentication and keeps them in two places. Each
 * entry is appended as one JSON line to a daily file in the logs folder under the content root. It
 * is also written to the server logger at a severity chosen from the entry's Level text.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[ApiController]
[Route("api/client-log")]
[AllowAnonymous]
public sealed class ClientLogController : ControllerBase
{
    private readonly IWebHostEnvironment _environment;
    private readonly ILogger<ClientLogController> _logger;

    public ClientLogController(IWebHostEnvironment environment, ILogger<ClientLogController> logger)
    {
        _environment = environment;
        _logger = logger;
    }

    [HttpPost]
    [ProducesResponseType(204)]
    public async Task<IActionResult> Write([FromBody] ClientLogRequest request, CancellationToken ct)
    {
        var logsDir = Path.Combine(_environment.ContentRootPath, "logs");
        // CreateDirectory does nothing when the folder already exists, so each request can call it
        // before writing.
        Directory.CreateDirectory(logsDir);

        // The name uses the UTC date in yyyyMMdd form, so entries roll into a new file each UTC
        // day regardless of the server's time zone.
        var filePath = Path.Combine(logsDir, $"frontend-{DateTime.UtcNow:yyyyMMdd}.log");
        // Web defaults write camelCase property names; the newline appended next keeps one JSON
        // object per line.
        var serialized = JsonSerializer.Serialize(request, new JsonSerializerOptions(JsonSerializerDefaults.Web));
        await System.IO.File.AppendAllTextAsync(filePath, serialized + Environment.NewLine, ct);

        // Matching ignores case, so "error" and "ERROR" both count, while any other value,
        // including the default "Information" or unknown text, falls through to information level.
        if (string.Equals(request.Level, "Error", StringComparison.OrdinalIgnoreCase))
        {
            _logger.LogError("Frontend error: {Message} {ExceptionMessage}", request.Message, request.ExceptionMessage);
        }
        else if (string.Equals(request.Level, "Warning", StringComparison.OrdinalIgnoreCase))
        {
            _logger.LogWarning("Frontend warning: {Message}", request.Message);
        }
        else
        {
            _logger.LogInformation("Frontend log: {Message}", request.Message);
        }

        return NoContent();
    }
}

public sealed class ClientLogRequest
{
    /// <summary>
    /// Used when the client omits the level, which routes the entry to the information branch.
    /// </summary>
    public string Level { get; set; } = "Information";

    public string Message { get; set; } = string.Empty;

    public DateTimeOffset Timestamp { get; set; }

    public string? ExceptionType { get; set; }

    public string? ExceptionMessage { get; set; }

    public string? StackTrace { get; set; }

    public string? Url { get; set; }

    public string? UserAgent { get; set; }

    /// <summary>
    /// Kept as raw JSON so any client-side structure is written to the file as received.
    /// </summary>
    public JsonElement? Details { get; set; }
}
