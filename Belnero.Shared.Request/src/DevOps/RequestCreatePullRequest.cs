/*
 * Pull request payload with a required title, source and target branches, and an optional
 * description.
 */
namespace Belnero.Shared.Request.DevOps;

public sealed class RequestCreatePullRequest
{
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string SourceBranch { get; set; } = string.Empty;
    public string TargetBranch { get; set; } = string.Empty;
}
