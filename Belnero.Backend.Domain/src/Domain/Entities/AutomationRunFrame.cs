/*
 * One captured image of an automation run, numbered by FrameNumber and referenced by FilePath,
 * with PNG as the default ContentType.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class AutomationRunFrame : BaseEntity
{
    public long AutomationRunId { get; set; }
    public int FrameNumber { get; set; }
    public DateTimeOffset CapturedAt { get; set; }
    public string Caption { get; set; } = string.Empty;
    public string FilePath { get; set; } = string.Empty;
    public string ContentType { get; set; } = "image/png";
    public long ByteSize { get; set; }
}
