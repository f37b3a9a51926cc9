/*
 * Repository creation payload, defaulting to branch "master", a private repository and
 * initialization enabled.
 */
namespace Belnero.Shared.Request.DevOps;

public sealed class RequestCreateDevOpsRepository
{
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string DefaultBranch { get; set; } = "master";
    public bool IsPrivate { get; set; } = true;
    public bool Initialize { get; set; } = true;
}
