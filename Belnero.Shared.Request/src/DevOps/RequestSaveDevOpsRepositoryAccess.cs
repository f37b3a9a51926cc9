/*
 * Grants one user access to one repository. Unset, the profile string is "Reader" and only CanView
 * is true. Each flag is set on its own, and nothing here derives the flags from the profile.
 */
namespace Belnero.Shared.Request.DevOps
{
	public sealed class RequestSaveDevOpsRepositoryAccess
	{
		public long RepositoryId { get; set; }
		public long UserId { get; set; }
		public string AccessProfile { get; set; } = "Reader";
		public bool CanView { get; set; } = true;
		public bool CanContribute { get; set; }
		public bool CanCreateBranch { get; set; }
		public bool CanCreatePullRequest { get; set; }
		public bool CanApprovePullRequest { get; set; }
		public bool CanManageRepository { get; set; }
		public bool CanViewPipelines { get; set; }
		public bool CanRunPipeline { get; set; }
		public bool CanDeploy { get; set; }
		public bool CanApproveDeployments { get; set; }
		public bool CanManageAgents { get; set; }
	}
}
