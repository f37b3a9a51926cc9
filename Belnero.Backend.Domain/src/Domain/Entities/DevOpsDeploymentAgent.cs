/*
 * Describes a company's deployment agent bound to one repository: where it takes source from, how
 * it reaches the target host, and how it authenticates. The mapping drops RegisterInForgejo when
 * building from the save request and leaves Configured, Status and Version out of the response, so
 * those fields are not copied from this entity.
 */
using Belnero.Shared.Request.DevOps;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestSaveDevOpsDeploymentAgent), Ignore = [nameof(RequestSaveDevOpsDeploymentAgent.RegisterInForgejo)])]
[MapTo(typeof(ResponseDevOpsDeploymentAgent), Ignore = [nameof(ResponseDevOpsDeploymentAgent.Configured), nameof(ResponseDevOpsDeploymentAgent.Status), nameof(ResponseDevOpsDeploymentAgent.Version)])]
public sealed class DevOpsDeploymentAgent : BaseEntity
{
    public long CompanyId { get; set; }
    public long RepositoryId { get; set; }
    public long? ExternalRunnerId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string Environment { get; set; } = "Development";
    public bool Enabled { get; set; } = true;
    public bool Ephemeral { get; set; }
    public int Capacity { get; set; } = 1;
    /// <summary>
    /// Labels is a single string, not a list, defaulting to one label.
    /// </summary>
    public string Labels { get; set; } = "ubuntu-latest";
    public string SourceType { get; set; } = "Repository";
    public string SourceHost { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to 443, the usual HTTPS port.
    /// </summary>
    public int SourcePort { get; set; } = 443;
    public string SourcePath { get; set; } = string.Empty;
    public string DeploymentProtocol { get; set; } = "SSH";
    public string DeploymentHost { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to 22, the standard SSH port, matching the default DeploymentProtocol.
    /// </summary>
    public int DeploymentPort { get; set; } = 22;
    public string DeploymentPath { get; set; } = string.Empty;
    public string DeploymentUsername { get; set; } = string.Empty;
    public string AuthenticationType { get; set; } = "SshPrivateKey";
    public string CredentialReference { get; set; } = string.Empty;
    public string? HealthCheckUrl { get; set; }
    /// <summary>
    /// Set only at construction; assigning other properties does not update it.
    /// </summary>
    public DateTimeOffset UpdatedAt { get; set; } = DateTimeOffset.UtcNow;
}
