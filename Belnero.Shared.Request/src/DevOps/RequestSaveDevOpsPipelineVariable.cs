/*
 * Pipeline variable payload. The value may be null, and Scope defaults to "Pipeline".
 */
namespace Belnero.Shared.Request.DevOps;

public sealed class RequestSaveDevOpsPipelineVariable
{
    public string Name { get; set; } = string.Empty;
    public string? Value { get; set; }
    public string Scope { get; set; } = "Pipeline";
    public bool IsSecret { get; set; }
    public bool AllowOverride { get; set; }
}
