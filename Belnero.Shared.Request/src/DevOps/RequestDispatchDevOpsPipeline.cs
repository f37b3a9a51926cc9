/*
 * Names a workflow file and reference to dispatch with string inputs; DeploymentAgentId stays null
 * when no agent is chosen.
 */
namespace Belnero.Shared.Request.DevOps
{
	public sealed class RequestDispatchDevOpsPipeline
	{
		public string WorkflowFileName { get; set; } = string.Empty;
		public string Reference { get; set; } = string.Empty;
		public IDictionary<string, string> Inputs { get; set; } = new Dictionary<string, string>();
		public long? DeploymentAgentId { get; set; }
	}
}
