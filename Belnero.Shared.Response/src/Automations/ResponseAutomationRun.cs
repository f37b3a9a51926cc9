namespace Belnero.Shared.Response.Automations;

public sealed class ResponseAutomationRun
{
    public Guid RunId { get; set; }
    public string AutomationType { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string City { get; set; } = string.Empty;
    public string? Temperature { get; set; }
    public string? Condition { get; set; }
    public string? Location { get; set; }
    public string? Summary { get; set; }
    public string? Source { get; set; }
    public string? ErrorMessage { get; set; }
    public string? LiveViewerUrl { get; set; }
    public List<string> Logs { get; set; } = [];
    public int RecordingFrameCount { get; set; }
    public DateTimeOffset StartedAt { get; set; }
    public DateTimeOffset? CompletedAt { get; set; }
    public List<ResponseAutomationRunFrame> Frames { get; set; } = [];
}

public sealed class ResponseAutomationRunFrame
{
    public int FrameNumber { get; set; }
    public string Caption { get; set; } = string.Empty;
    public DateTimeOffset CapturedAt { get; set; }
    public string Url { get; set; } = string.Empty;
}
