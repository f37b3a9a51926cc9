/*
 * Names a workflow file and reference to run, with string inputs that start as an empty map for
 * each instance.
 */
namespace Belnero.Shared.Request.DevOps
{
	public sealed class RequestRunDevOpsPipeline
	{
		public string WorkflowFileName { get; set; } = string.Empty;
		public string Reference { get; set; } = string.Empty;
		public IDictionary<string, string> Inputs { get; set; } = new Dictionary<string, string>();
	}
}
