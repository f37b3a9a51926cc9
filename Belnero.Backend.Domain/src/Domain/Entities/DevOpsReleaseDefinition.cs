/*
 * Stores a company's release definition for a repository: the workflow file, the default
 * reference, variables, stages, and an optional pipeline definition id. Variables and Stages are
 * held as JSON text and the mapping skips them in both directions, so the request and response
 * lists are not copied by it.
 */
using Belnero.Shared.Request.DevOps;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestSaveDevOpsReleaseDefinition), Ignore = [nameof(RequestSaveDevOpsReleaseDefinition.Variables), nameof(RequestSaveDevOpsReleaseDefinition.Stages)])]
[MapTo(typeof(ResponseDevOpsReleaseDefinition), Ignore = [nameof(ResponseDevOpsReleaseDefinition.Variables), nameof(ResponseDevOpsReleaseDefinition.Stages)])]
public sealed class DevOpsReleaseDefinition : BaseEntity
{
    public long CompanyId { get; set; }
    public long RepositoryId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string WorkflowFileName { get; set; } = string.Empty;
    public string DefaultReference { get; set; } = "master";
    public bool Enabled { get; set; } = true;
    public string VariablesJson { get; set; } = "[]";
    public string StagesJson { get; set; } = "[]";
    public long? PipelineDefinitionId { get; set; }
    /// <summary>
    /// Starts at 1 and is not changed in this class.
    /// </summary>
    public int Revision { get; set; } = 1;
    public DateTimeOffset UpdatedAt { get; set; } = DateTimeOffset.UtcNow;
}
