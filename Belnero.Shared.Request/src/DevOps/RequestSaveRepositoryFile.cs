/*
 * File save payload. Unlike the deletion request, Content and Sha may be null here.
 */
namespace Belnero.Shared.Request.DevOps;

public sealed class RequestSaveRepositoryFile
{
    public string Path { get; set; } = string.Empty;
    public string Branch { get; set; } = string.Empty;
    public string CommitMessage { get; set; } = string.Empty;
    public string? Content { get; set; }
    public string? Sha { get; set; }
}
