/*
 * Names a new branch and the branch it starts from; both start empty, not null.
 */
namespace Belnero.Shared.Request.DevOps
{
	public sealed class RequestCreateGitBranch
	{
		public string Name { get; set; } = string.Empty;
		public string SourceBranch { get; set; } = string.Empty;
	}
}
