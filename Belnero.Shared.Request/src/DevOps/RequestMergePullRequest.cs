/*
 * Options for merging a pull request: method "merge" by default, optional commit title and
 * message, and the source branch deleted unless turned off.
 */
namespace Belnero.Shared.Request.DevOps
{
	public sealed class RequestMergePullRequest
	{
		public string MergeMethod { get; set; } = "merge";
		public string? CommitTitle { get; set; }
		public string? CommitMessage { get; set; }
		public bool DeleteSourceBranch { get; set; } = true;
	}
}
