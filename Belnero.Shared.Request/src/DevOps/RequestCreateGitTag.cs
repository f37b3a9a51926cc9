/*
 * Tag creation payload naming the tag, the target to tag and an optional message.
 */
namespace Belnero.Shared.Request.DevOps;

public sealed class RequestCreateGitTag
{
    public string Name { get; set; } = string.Empty;
    public string Target { get; set; } = string.Empty;
    public string? Message { get; set; }
}
