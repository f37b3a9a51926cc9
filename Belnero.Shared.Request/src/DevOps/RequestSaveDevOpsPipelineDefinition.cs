/*
 * Holds the request shapes for pipeline and release definitions and for starting a release. A
 * release definition may point to a pipeline definition by id and owns ordered stages, and each
 * stage owns ordered tasks and its own variables. A release run then names a definition by id and
 * adds its own reference, commit and variables. Every list and map starts empty for each instance,
 * so none is null unless a caller sets it so.
 */
namespace Belnero.Shared.Request.DevOps
{
	public sealed class RequestSaveDevOpsPipelineDefinition
	{
		public string Name { get; set; } = string.Empty;
		public string? Description { get; set; }
		public string WorkflowFileName { get; set; } = string.Empty;
		public string DefaultReference { get; set; } = "master";
		public bool Enabled { get; set; } = true;
		public IList<RequestSaveDevOpsPipelineVariable> Variables { get; set; } =
			new List<RequestSaveDevOpsPipelineVariable>();
	}
	public sealed class RequestSaveDevOpsReleaseTask
	{
		public string Name { get; set; } = string.Empty;
		public string Type { get; set; } = "Shell";
		public bool Enabled { get; set; } = true;
		/// <summary>
		/// Defaults to 1, like a stage's Order, so tasks or stages left unset all share the same
		/// position; nothing here breaks ties.
		/// </summary>
		public int Order { get; set; } = 1;
		public IDictionary<string, string> Inputs { get; set; } =
			new Dictionary<string, string>();
	}

	public sealed class RequestSaveDevOpsReleaseStage
	{
		public string Name { get; set; } = string.Empty;
		public string Environment { get; set; } = "Development";
		public string Component { get; set; } = "Backend";
		public string WorkflowFileName { get; set; } = string.Empty;
		public long? DeploymentAgentId { get; set; }
		public int Order { get; set; } = 1;
		public bool Enabled { get; set; } = true;
		/// <summary>
		/// False by default, so a stage needs no approval unless a caller asks for it.
		/// </summary>
		public bool RequiresApproval { get; set; }
		public IList<RequestSaveDevOpsPipelineVariable> Variables { get; set; } =
			new List<RequestSaveDevOpsPipelineVariable>();
		public IList<RequestSaveDevOpsReleaseTask> Tasks { get; set; } =
			new List<RequestSaveDevOpsReleaseTask>();
	}

	public sealed class RequestSaveDevOpsReleaseDefinition
	{
		public string Name { get; set; } = string.Empty;
		public string? Description { get; set; }
		public long? PipelineDefinitionId { get; set; }
		public string WorkflowFileName { get; set; } = string.Empty;
		public string DefaultReference { get; set; } = "master";
		public bool Enabled { get; set; } = true;
		public IList<RequestSaveDevOpsPipelineVariable> Variables { get; set; } =
			new List<RequestSaveDevOpsPipelineVariable>();
		public IList<RequestSaveDevOpsReleaseStage> Stages { get; set; } =
			new List<RequestSaveDevOpsReleaseStage>();
	}

	public sealed class RequestCreateDevOpsRelease
	{
		public long ReleaseDefinitionId { get; set; }
		/// <summary>
		/// Reference and SourceCommitSha start empty, not null, so an omitted value reads as an
		/// empty string.
		/// </summary>
		public string Reference { get; set; } = string.Empty;
		public string SourceCommitSha { get; set; } = string.Empty;
		public string? Description { get; set; }
		public IDictionary<string, string> Variables { get; set; } =
			new Dictionary<string, string>();
	}
}
