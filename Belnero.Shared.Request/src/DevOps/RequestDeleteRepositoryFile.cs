/*
 * File deletion payload. Every field, including Sha, is a non-nullable string defaulting to empty.
 */
namespace Belnero.Shared.Request.DevOps;

public sealed class RequestDeleteRepositoryFile
{
    public string Path { get; set; } = string.Empty;
    public string Branch { get; set; } = string.Empty;
    public string CommitMessage { get; set; } = string.Empty;
    public string Sha { get; set; } = string.Empty;
}
