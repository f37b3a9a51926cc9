/*
 * Records one release created from a release definition: its number, source reference and commit,
 * who requested it, and its status, which starts as lowercase created. It maps only to the
 * response, skipping RequestedBy and Stages, so those two fields are not copied from this entity.
 */
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Domain.Entities;

[MapTo(typeof(ResponseDevOpsRelease), Ignore = [nameof(ResponseDevOpsRelease.RequestedBy), nameof(ResponseDevOpsRelease.Stages)])]
public sealed class DevOpsRelease : BaseEntity
{
    public long CompanyId { get; set; }
    public long RepositoryId { get; set; }
    public long ReleaseDefinitionId { get; set; }
    public int Number { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string Status { get; set; } = "created";
    public string SourceReference { get; set; } = string.Empty;
    public string? SourceCommitSha { get; set; }
    public long RequestedByUserId { get; set; }
    public string RequestedByName { get; set; } = string.Empty;
    /// <summary>
    /// Variables and both stage lists are JSON text, and each defaults to an empty array.
    /// </summary>
    public string VariablesJson { get; set; } = "[]";
    public string DefinitionStagesJson { get; set; } = "[]";
    public string StagesJson { get; set; } = "[]";
    public DateTimeOffset CreatedAt { get; set; } = DateTimeOffset.UtcNow;
    public DateTimeOffset UpdatedAt { get; set; } = DateTimeOffset.UtcNow;
}
