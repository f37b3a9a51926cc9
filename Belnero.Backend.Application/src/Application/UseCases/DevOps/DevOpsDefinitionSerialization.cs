/*
 * Converts DevOps pipeline variables, release stage definitions and per-release stage statuses
 * between request and response models and the JSON strings stored on entities. The save methods
 * merge incoming data with previously stored JSON, so a secret sent back blank keeps its earlier
 * protected value. The read methods either build responses that hide secret values, or resolve
 * variables into name-to-value dictionaries, unprotecting secrets through the supplied protector.
 * For runs, a status snapshot is built from the enabled stages, MarkStageQueued stamps a
 * correlation id and queue time, and SynchronizeDeploymentRuns later matches pipeline runs to
 * those stages and rolls their statuses up into the release.
 */
using System.IO;
using System.Text.Json;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Models.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Shared.Request.DevOps;
using Belnero.Shared.Response.DevOps;
namespace Belnero.Backend.Application.UseCases.DevOps;

internal static class DevOpsDefinitionSerialization
{
    /// <summary>
    /// Web defaults give camelCase names and case-insensitive reading; every read and write here
    /// shares this instance, so stored JSON round-trips consistently.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    public static string SaveVariables(IEnumerable<RequestSaveDevOpsPipelineVariable> variables,
        string? existingJson, IDevOpsVariableProtector protector)
    {
        // Earlier variables are keyed by "Scope:Name", ignoring case; ToDictionary throws if the
        // stored JSON holds two variables with the same key.
        var existing = ReadVariables(existingJson).ToDictionary(Key, StringComparer.OrdinalIgnoreCase);
        var stored = variables.Select(variable =>
        {
            // The request's untrimmed scope and name are used for the lookup; previous is null
            // when nothing matches.
            existing.TryGetValue(Key(variable), out var previous);
            var value = variable.Value ?? string.Empty;
            // For secrets, an empty incoming value keeps the previous value only if the previous
            // entry was also secret; that value is already protected and is not protected again.
            // Otherwise an empty value is stored as empty and anything else is protected. Example:
            // re-saving secret "Pipeline:ApiKey" with Value null keeps its old ciphertext.
            // Non-secret values are stored as plain text.
            if (variable.IsSecret)
                value = string.IsNullOrEmpty(value) && previous?.IsSecret == true
                    ? previous.Value
                    : string.IsNullOrEmpty(value) ? string.Empty : protector.Protect(value);
            return new StoredVariable
            {
                Name = variable.Name.Trim(), Value = value, Scope = variable.Scope.Trim(),
                IsSecret = variable.IsSecret, AllowOverride = variable.AllowOverride
            };
        }).ToList();
        // Stored as a JSON array in the same order as the request.
        return JsonSerializer.Serialize(stored, JsonOptions);
    }

    /// <summary>
    /// Secret values come back as null, while HasValue still reports whether a protected value
    /// exists.
    /// </summary>
    public static IList<ResponseDevOpsPipelineVariable> ToVariableResponses(string? json) =>
        ReadVariables(json).Select(variable => new ResponseDevOpsPipelineVariable
        {
            Name = variable.Name, Value = variable.IsSecret ? null : variable.Value,
            Scope = variable.Scope, IsSecret = variable.IsSecret,
            HasValue = !string.IsNullOrEmpty(variable.Value), AllowOverride = variable.AllowOverride
        }).ToList();

    /// <summary>
    /// Keys are the name only, ignoring scope and case, so two variables with one name in different
    /// scopes make ToDictionary throw. Blank names are skipped, and with includeSecrets false
    /// secrets are left out entirely rather than returned empty.
    /// </summary>
    public static Dictionary<string, string> ResolveVariables(string? json, IDevOpsVariableProtector protector,
        bool includeSecrets = true) =>
        ReadVariables(json).Where(variable => !string.IsNullOrWhiteSpace(variable.Name)
            && (includeSecrets || !variable.IsSecret))
            .ToDictionary(variable => variable.Name, variable => variable.IsSecret && !string.IsNullOrEmpty(variable.Value)
                    ? protector.Unprotect(variable.Value) : variable.Value, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Collects the names whose AllowOverride is false, ignoring case; repeated names collapse into
    /// one entry.
    /// </summary>
    public static HashSet<string> NonOverrideVariableNames(string? json) =>
        ReadVariables(json).Where(variable => !variable.AllowOverride)
            .Select(variable => variable.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);

    public static string SaveStages(IEnumerable<RequestSaveDevOpsReleaseStage> stages, string? existingJson,
        IDevOpsVariableProtector protector)
    {
        // Earlier stages are keyed by name, ignoring case; duplicate names in the stored JSON make
        // ToDictionary throw.
        var existing = ReadStages(existingJson).ToDictionary(stage => stage.Name, StringComparer.OrdinalIgnoreCase);
        // Stages and their tasks are stored sorted by Order; OrderBy is stable, so equal orders
        // keep request order.
        var stored = stages.OrderBy(stage => stage.Order).Select(stage =>
        {
            existing.TryGetValue(stage.Name, out var previous);
            // Stage variables reuse SaveVariables: the previous stage's variables are serialized
            // back to JSON, merged, and read back, so a blank secret in a stage keeps that stage's
            // earlier ciphertext. Task inputs are copied into a new dictionary.
            return new StoredReleaseStage
            {
                Name = stage.Name.Trim(), Environment = stage.Environment, Component = stage.Component,
                WorkflowFileName = stage.WorkflowFileName.Trim(), Order = stage.Order,
                DeploymentAgentId = stage.DeploymentAgentId, Enabled = stage.Enabled,
                RequiresApproval = stage.RequiresApproval,
                Variables = ReadVariables(SaveVariables(stage.Variables,
                    previous is null ? null : JsonSerializer.Serialize(previous.Variables, JsonOptions), protector)),
                Tasks = stage.Tasks.OrderBy(task => task.Order).Select(task => new StoredReleaseTask
                {
                    Name = task.Name.Trim(), Type = task.Type, Enabled = task.Enabled, Order = task.Order,
                    Inputs = new Dictionary<string, string>(task.Inputs)
                }).ToList()
            };
        }).ToList();
        return JsonSerializer.Serialize(stored, JsonOptions);
    }

    /// <summary>
    /// Stages and tasks are sorted by Order again on read, and stage variables hide secret values
    /// in the same way as ToVariableResponses.
    /// </summary>
    public static IList<ResponseDevOpsReleaseStage> ToStageResponses(string? json) =>
        ReadStages(json).OrderBy(stage => stage.Order).Select(stage => new ResponseDevOpsReleaseStage
        {
            Name = stage.Name, Environment = stage.Environment, Component = stage.Component,
            WorkflowFileName = stage.WorkflowFileName, Order = stage.Order,
            DeploymentAgentId = stage.DeploymentAgentId,
            Enabled = stage.Enabled, RequiresApproval = stage.RequiresApproval,
            Variables = stage.Variables.Select(variable => new ResponseDevOpsPipelineVariable
            {
                Name = variable.Name, Value = variable.IsSecret ? null : variable.Value,
                Scope = variable.Scope, IsSecret = variable.IsSecret,
                HasValue = !string.IsNullOrEmpty(variable.Value), AllowOverride = variable.AllowOverride
            }).ToList(),
            Tasks = stage.Tasks.OrderBy(task => task.Order).Select(task => new ResponseDevOpsReleaseTask
            {
                Name = task.Name, Type = task.Type, Enabled = task.Enabled, Order = task.Order,
                Inputs = new Dictionary<string, string>(task.Inputs)
            }).ToList()
        }).ToList();

    /// <summary>
    /// CorrelationId and QueuedAt stay internal and are not copied into the response.
    /// </summary>
    public static IList<ResponseDevOpsReleaseStageStatus> ToStageStatuses(string? json) =>
        ReadStageStatuses(json).Select(stage => new ResponseDevOpsReleaseStageStatus
        {
            Name = stage.Name, Environment = stage.Environment, Component = stage.Component,
            Status = stage.Status, RequiresApproval = stage.RequiresApproval,
            PipelineRunId = stage.PipelineRunId, PipelineRunUrl = stage.PipelineRunUrl,
            UpdatedAt = stage.UpdatedAt,
            WarningMessage = stage.WarningMessage
        }).ToList();

    /// <summary>
    /// Disabled stages are dropped. Each remaining stage starts as "waiting-approval" if it needs
    /// approval, or "pending" otherwise. Example: A (order 2), B (order 1, approval) and a disabled
    /// C give [B waiting-approval, A pending].
    /// </summary>
    public static string CreateStageStatusSnapshot(IEnumerable<ResponseDevOpsReleaseStage> stages) =>
        JsonSerializer.Serialize(stages.Where(stage => stage.Enabled).OrderBy(stage => stage.Order)
            .Select(stage => new StoredReleaseStageStatus
            {
                Name = stage.Name, Environment = stage.Environment, Component = stage.Component,
                Status = stage.RequiresApproval ? "waiting-approval" : "pending",
                RequiresApproval = stage.RequiresApproval, UpdatedAt = DateTimeOffset.UtcNow
            }), JsonOptions);

    /// <summary>
    /// Every entry matching the environment and component, ignoring case, is reset to "queued". Its
    /// old run id, URL and warning are cleared, so the next sync searches for a new run instead of
    /// keeping the previous one. QueuedAt and UpdatedAt share one timestamp. Null JSON yields "[]".
    /// </summary>
    public static string MarkStageQueued(string? json, string environment, string component, string correlationId)
    {
        var stages = ReadStageStatuses(json);
        foreach (var stage in stages.Where(item => item.Environment.Equals(environment,
                     StringComparison.OrdinalIgnoreCase) && item.Component.Equals(component,
                     StringComparison.OrdinalIgnoreCase)))
        {
            stage.Status = "queued"; stage.CorrelationId = correlationId; stage.PipelineRunId = null;
            stage.PipelineRunUrl = null;
            stage.WarningMessage = null;
            stage.QueuedAt = DateTimeOffset.UtcNow; stage.UpdatedAt = stage.QueuedAt;
        }
        return JsonSerializer.Serialize(stages, JsonOptions);
    }

    /// <summary>
    /// Writes StagesJson, Status and UpdatedAt on the release only when at least one stage changed,
    /// and returns whether it did. claimedRunIds is mutated so that a run matched to one stage is
    /// not handed to another.
    /// </summary>
    public static bool SynchronizeDeploymentRuns(DevOpsRelease release, IReadOnlyList<GitPipelineRun> runs,
        ISet<long> claimedRunIds)
    {
        var stages = ReadStageStatuses(release.StagesJson);
        var definitions = ReadStages(release.DefinitionStagesJson);
        var changed = false;
        // Besides queued and running stages, any stage carrying a correlation id is rechecked,
        // including finished ones.
        foreach (var stage in stages.Where(item => item.Status is "queued" or "running" || !string.IsNullOrWhiteSpace(item.CorrelationId)))
        {
            var matched = ResolveDeploymentRun(release, stage, definitions, runs, claimedRunIds);
            if (matched is null) continue;
            // The run is claimed before the no-change check, so an unchanged stage still reserves
            // its run.
            claimedRunIds.Add(matched.Id);
            var status = PipelineStatus(matched.Status);
            if (stage.PipelineRunId == matched.Id && stage.Status == status &&
                stage.PipelineRunUrl == matched.WebUrl && stage.UpdatedAt == matched.UpdatedAt) continue;
            stage.PipelineRunId = matched.Id; stage.PipelineRunUrl = matched.WebUrl;
            stage.Status = status; stage.UpdatedAt = matched.UpdatedAt; changed = true;
        }
        if (!changed) return false;
        release.StagesJson = JsonSerializer.Serialize(stages, JsonOptions);
        release.Status = AggregateReleaseStatus(stages);
        // Becomes the latest stage timestamp without comparing it to the current value; the
        // current value is kept only when no stage has a timestamp.
        release.UpdatedAt = stages.Where(stage => stage.UpdatedAt.HasValue)
            .Select(stage => stage.UpdatedAt!.Value).DefaultIfEmpty(release.UpdatedAt).Max();
        return true;
    }

    public static Dictionary<string, string> ResolveStageVariables(ResponseDevOpsReleaseStage stage,
        string? stagesJson, IDevOpsVariableProtector protector, bool includeSecrets = true)
    {
        // Uses the first definition matching environment and component, ignoring case; if none
        // matches, an empty case-insensitive dictionary is returned. Blank names are not filtered
        // here, and duplicate names throw.
        var definition = ReadStages(stagesJson).FirstOrDefault(item => item.Environment.Equals(stage.Environment,
            StringComparison.OrdinalIgnoreCase) && item.Component.Equals(stage.Component,
            StringComparison.OrdinalIgnoreCase));
        return definition is null ? new(StringComparer.OrdinalIgnoreCase)
            : definition.Variables.Where(variable => includeSecrets || !variable.IsSecret)
                .ToDictionary(variable => variable.Name,
                variable => variable.IsSecret && !string.IsNullOrEmpty(variable.Value)
                    ? protector.Unprotect(variable.Value) : variable.Value, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Null or whitespace input, or the JSON literal null, gives an empty list; malformed JSON
    /// throws JsonException.
    /// </summary>
    private static List<StoredVariable> ReadVariables(string? json) => string.IsNullOrWhiteSpace(json)
        ? [] : JsonSerializer.Deserialize<List<StoredVariable>>(json, JsonOptions) ?? [];
    private static List<StoredReleaseStage> ReadStages(string? json) => string.IsNullOrWhiteSpace(json)
        ? [] : JsonSerializer.Deserialize<List<StoredReleaseStage>>(json, JsonOptions) ?? [];
    private static List<StoredReleaseStageStatus> ReadStageStatuses(string? json) => string.IsNullOrWhiteSpace(json)
        ? [] : JsonSerializer.Deserialize<List<StoredReleaseStageStatus>>(json, JsonOptions) ?? [];

    /// <summary>
    /// Matching runs in priority order: the stage's current run, then an unclaimed run from the
    /// same workflow file carrying the correlation id, then an unclaimed run of the release commit
    /// created closest to the queue time. Example: queued at 10:00, runs created at 09:58, 09:59:30
    /// and 10:02. The first is cut off by the one-minute window, and 09:59:30 beats 10:02 (30 s vs
    /// 2 min).
    /// </summary>
    private static GitPipelineRun? ResolveDeploymentRun(DevOpsRelease release,
        StoredReleaseStageStatus stage, IReadOnlyList<StoredReleaseStage> definitions,
        IReadOnlyList<GitPipelineRun> runs, ISet<long> claimedRunIds)
    {
        // The current run is returned without consulting claimedRunIds, as long as the correlation
        // ids agree or the stage has none.
        if (stage.PipelineRunId is { } currentId)
        {
            var current = runs.FirstOrDefault(run => run.Id == currentId);
            if (current is not null && (string.IsNullOrWhiteSpace(stage.CorrelationId)
                || current.CorrelationId.Equals(stage.CorrelationId, StringComparison.OrdinalIgnoreCase))) return current;
        }

        var workflow = definitions.FirstOrDefault(definition =>
            definition.Environment.Equals(stage.Environment, StringComparison.OrdinalIgnoreCase)
            && definition.Component.Equals(stage.Component,
            StringComparison.OrdinalIgnoreCase))?.WorkflowFileName;
        // Falls back to the release's UpdatedAt for stages that were never queued.
        var queuedAt = stage.QueuedAt ?? release.UpdatedAt;
        // Workflows are compared by file name only, so "path/deploy.yml" matches "deploy.yml";
        // when no definition gives a workflow, any workflow qualifies.
        var candidates = runs.Where(run => !claimedRunIds.Contains(run.Id)
            && run.CreatedAt >= queuedAt.AddMinutes(-1)
            && (string.IsNullOrWhiteSpace(workflow) || Path.GetFileName(run.WorkflowId)
                .Equals(Path.GetFileName(workflow), StringComparison.OrdinalIgnoreCase))).ToList();
        // An exact match accepts the correlation id either as the run's own id or as text inside
        // its title.
        if (!string.IsNullOrWhiteSpace(stage.CorrelationId))
        {
            var exact = candidates.FirstOrDefault(run => run.CorrelationId.Equals(stage.CorrelationId,
                StringComparison.OrdinalIgnoreCase) || run.Title.Contains(stage.CorrelationId,
                StringComparison.OrdinalIgnoreCase));
            if (exact is not null) return exact;
        }
        // Ties on time distance go to the higher run id.
        return candidates.Where(run => run.CommitSha.Equals(release.SourceCommitSha,
                StringComparison.OrdinalIgnoreCase))
            .OrderBy(run => Math.Abs((run.CreatedAt - queuedAt).TotalMilliseconds))
            .ThenByDescending(run => run.Id).FirstOrDefault();
    }

    /// <summary>
    /// Maps provider status strings, ignoring case, onto the internal set; for example "TIMED_OUT"
    /// becomes "failed". Anything unrecognised becomes "queued".
    /// </summary>
    private static string PipelineStatus(string status) => status.ToLowerInvariant() switch
    {
        "success" or "succeeded" => "success", "warning" or "succeeded-with-warnings" => "warning", "failure" or "failed"
            or "cancelled" or "timed_out" or "canceled" => "failed", "running" or "in_progress" => "running", _ => "queued"
    };

    /// <summary>
    /// Priority is failed &gt; running &gt; queued &gt; warning &gt; success. Example: {success,
    /// queued} gives "queued", while {pending, waiting-approval} matches none and gives "created".
    /// </summary>
    private static string AggregateReleaseStatus(IEnumerable<StoredReleaseStageStatus> stages)
    {
        var values = stages.Select(stage => stage.Status).ToHashSet(StringComparer.OrdinalIgnoreCase);
        return values.Contains("failed") ? "failed" : values.Contains("running") ? "running"
            : values.Contains("queued") ? "queued" : values.Contains("warning") ? "warning"
            : values.Contains("success") ? "success" : "created";
    }

    /// <summary>
    /// Produces keys such as "Pipeline:Token"; both overloads must format identically so stored and
    /// requested variables line up.
    /// </summary>
    private static string Key(StoredVariable variable) => $"{variable.Scope}:{variable.Name}";
    private static string Key(RequestSaveDevOpsPipelineVariable variable) => $"{variable.Scope}:{variable.Name}";

    /// <summary>
    /// Persisted variable shape; for secrets, Value holds protected text. The property defaults
    /// apply when fields are missing from the JSON.
    /// </summary>
    private sealed class StoredVariable
    {
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
        public string Scope { get; set; } = "Pipeline";
        public bool IsSecret { get; set; }
        public bool AllowOverride { get; set; }
    }

    private sealed class StoredReleaseTask
    {
        public string Name { get; set; } = string.Empty;
        public string Type { get; set; } = "Shell";
        public bool Enabled { get; set; }
        public int Order { get; set; }
        public Dictionary<string, string> Inputs { get; set; } = new();
    }

    /// <summary>
    /// Persisted stage definition, including its own variables and ordered tasks.
    /// </summary>
    private sealed class StoredReleaseStage
    {
        public string Name { get; set; } = string.Empty;
        public string Environment { get; set; } = "Development";
        public string Component { get; set; } = "Backend";
        public string WorkflowFileName { get; set; } = string.Empty;
        public int Order { get; set; }
        public long? DeploymentAgentId { get; set; }
        public bool Enabled { get; set; }
        public bool RequiresApproval { get; set; }
        public List<StoredVariable> Variables { get; set; } = [];
        public List<StoredReleaseTask> Tasks { get; set; } = [];
    }

    /// <summary>
    /// Per-release runtime state of one stage, matched to definitions by environment and component.
    /// </summary>
    private sealed class StoredReleaseStageStatus
    {
        public string Name { get; set; } = string.Empty;
        public string Environment { get; set; } = "Development";
        public string Component { get; set; } = "Backend";
        /// <summary>
        /// Holds pending, waiting-approval, or one of the values produced by PipelineStatus.
        /// </summary>
        public string Status { get; set; } = "pending";
        public bool RequiresApproval { get; set; }
        /// <summary>
        /// Set by MarkStageQueued and used to recognise the pipeline run started for this stage.
        /// </summary>
        public string? CorrelationId { get; set; }
        public long? PipelineRunId { get; set; }
        public string? PipelineRunUrl { get; set; }
        public DateTimeOffset? QueuedAt { get; set; }
        public DateTimeOffset? UpdatedAt { get; set; }
        public string? WarningMessage { get; set; }
    }
}
