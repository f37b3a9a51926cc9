/*
 * Asks for a release deployment. Unset, it targets "Homologation" and "Frontend", carries an empty
 * variable map and is not approved.
 */
namespace Belnero.Shared.Request.DevOps
{
	public sealed class RequestDeployDevOpsRelease
	{
		public string Environment { get; set; } = "Homologation";
		public string Component { get; set; } = "Frontend";
		public IDictionary<string, string> Variables { get; set; } =
			new Dictionary<string, string>();
		public bool Approved { get; set; }
	}
}
