/*
 * Record of one automation execution for a company: who started it, its input as JSON, the result
 * it reports, the container and Selenium endpoint it used, its logs and its captured frames.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class AutomationRun : BaseEntity
{
    public Guid RunGuid { get; set; }
    public long CompanyId { get; set; }
    public Guid? UserIdentifier { get; set; }
    public string? UserEmail { get; set; }
    public string AutomationType { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string City { get; set; } = string.Empty;
    public string? InputJson { get; set; }
    public string? Temperature { get; set; }
    public string? Condition { get; set; }
    public string? Location { get; set; }
    public string? Summary { get; set; }
    public string? Source { get; set; }
    public string? ErrorMessage { get; set; }
    public string? ContainerId { get; set; }
    public string? ContainerName { get; set; }
    public string? SeleniumEndpoint { get; set; }
    public string? LiveViewerUrl { get; set; }
    /// <summary>
    /// Logs are kept as a JSON array string that starts as an empty array rather than as empty
    /// text.
    /// </summary>
    public string LogsJson { get; set; } = "[]";
    public int RecordingFrameCount { get; set; }
    public DateTimeOffset StartedAt { get; set; }
    /// <summary>
    /// Null while no completion time is set.
    /// </summary>
    public DateTimeOffset? CompletedAt { get; set; }
    public ICollection<AutomationRunFrame> Frames { get; set; } = new List<AutomationRunFrame>();
}
