/*
 * Describes a deployment agent to save: where it pulls from, where and how it deploys, and its
 * runtime settings. Unset, it is an enabled, non-ephemeral "Development" agent with capacity 1 and
 * the label "ubuntu-latest". It reads a "Repository" source on port 443 and deploys over "SSH" on
 * port 22 with "SshPrivateKey" authentication. Hosts, paths, username and credential reference
 * start empty, and nothing here checks ports or capacity.
 */
namespace Belnero.Shared.Request.DevOps
{
	public sealed class RequestSaveDevOpsDeploymentAgent
	{
		public long? ExternalRunnerId { get; set; }
		public string Name { get; set; } = string.Empty;
		public string? Description { get; set; }
		public string Environment { get; set; } = "Development";
		public bool Enabled { get; set; } = true;
		public int Capacity { get; set; } = 1;
		public string Labels { get; set; } = "ubuntu-latest";
		public string SourceType { get; set; } = "Repository";
		public string SourceHost { get; set; } = string.Empty;
		public int SourcePort { get; set; } = 443;
		public string SourcePath { get; set; } = string.Empty;
		public string DeploymentProtocol { get; set; } = "SSH";
		public string DeploymentHost { get; set; } = string.Empty;
		public int DeploymentPort { get; set; } = 22;
		public string DeploymentPath { get; set; } = string.Empty;
		public string DeploymentUsername { get; set; } = string.Empty;
		public string AuthenticationType { get; set; } = "SshPrivateKey";
		public string CredentialReference { get; set; } = string.Empty;
		public bool Ephemeral { get; set; }
		public bool RegisterInForgejo { get; set; }
		public string? HealthCheckUrl { get; set; }
	}
}
