/*
 * Stores a company's pipeline definition for one repository: the workflow file, the default
 * reference and the variables. Variables are kept as JSON text in VariablesJson, an empty array by
 * default, and the mapping skips Variables in both directions, so that list is not copied by the
 * mapping.
 */
using Belnero.Shared.Request.DevOps;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestSaveDevOpsPipelineDefinition), Ignore = [nameof(RequestSaveDevOpsPipelineDefinition.Variables)])]
[MapTo(typeof(ResponseDevOpsPipelineDefinition), Ignore = [nameof(ResponseDevOpsPipelineDefinition.Variables)])]
public sealed class DevOpsPipelineDefinition : BaseEntity
{
    public long CompanyId { get; set; }
    public long RepositoryId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string WorkflowFileName { get; set; } = string.Empty;
    public string DefaultReference { get; set; } = "master";
    public bool Enabled { get; set; } = true;
    public string VariablesJson { get; set; } = "[]";
    /// <summary>
    /// Starts at 1; nothing in this class increments it.
    /// </summary>
    public int Revision { get; set; } = 1;
    public DateTimeOffset UpdatedAt { get; set; } = DateTimeOffset.UtcNow;
}
