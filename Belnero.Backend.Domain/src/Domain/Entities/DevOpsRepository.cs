/*
 * Mirrors a company repository hosted at an external provider, Forgejo by default, and identified
 * there by ExternalId. The create mapping skips Initialize and the response mapping skips
 * Permissions. Accesses holds the per-user access rows for this repository.
 */
using Belnero.Shared.Request.DevOps;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestCreateDevOpsRepository), Ignore = [nameof(RequestCreateDevOpsRepository.Initialize)])]
[MapTo(typeof(ResponseDevOpsRepository), Ignore = [nameof(ResponseDevOpsRepository.Permissions)])]
public sealed class DevOpsRepository : BaseEntity
{
    public long CompanyId { get; set; }
    public string Provider { get; set; } = "Forgejo";
    public long ExternalId { get; set; }
    public string Owner { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string FullName { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string DefaultBranch { get; set; } = "main";
    public bool IsPrivate { get; set; } = true;
    public string? WebUrl { get; set; }
    public string? CloneUrl { get; set; }
    public string? SshUrl { get; set; }
    /// <summary>
    /// Null until a synchronization time is recorded.
    /// </summary>
    public DateTimeOffset? LastSynchronizedAt { get; set; }
    public ICollection<DevOpsRepositoryAccess> Accesses { get; set; } = [];
}
