/*
 * Exposes the DevOps HTTP API under api/devops. Most endpoints are scoped to one repository and
 * cover pipelines, runs, run logs, runners, deployment agents, artifacts, pipeline and release
 * definitions, releases and deploys; three access endpoints are not tied to a repository route.
 * Each action resolves its use case per request through [FromServices], packs route, query and
 * body values with the request's cancellation token into a query or command record, awaits the use
 * case and returns the result with status 200. The controller keeps no state and makes no checks
 * beyond defaulting paging values, so errors come from the use cases and from the MVC filters
 * registered in Program.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.DevOps;
using Belnero.Shared.Request.DevOps;
using Belnero.Shared.Response.DevOps;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// The class-level attributes apply to every action, so any action added here also gets the
/// authorization requirement and the BELNERO_DEVOPS module requirement.
/// </summary>
[ApiController]
[Authorize]
[RequireCommercialModule(new[] { "BELNERO_DEVOPS" })]
[Route("api/devops")]
public sealed class DevOpsPipelinesController : ControllerBase
{
    // Shared route prefix; the :long constraint means a non-numeric id such as
    // repositories/abc/pipelines matches no route at all instead of failing model binding.
    private const string Repository = "repositories/{repositoryId:long}";

    // The query key "ref" binds to the reference parameter; when the key is absent the value is
    // null and is passed to the use case as is.
    [HttpGet(Repository + "/pipelines")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseDevOpsPipeline>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Pipelines(long repositoryId, [FromQuery(Name = "ref")] string? reference,
        [FromServices] IListRepositoryPipelinesUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new RepositoryPipelinesQuery(repositoryId, reference, ct)));

    // Missing or non-positive paging values are replaced before the query is built:
    // page=0&pageSize=-5, or no query string, becomes page 1 with 50 items. There is no upper
    // bound on pageSize here.
    [HttpGet(Repository + "/pipelines/runs")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseDevOpsPipelineRun>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Runs(long repositoryId, [FromQuery] int page, [FromQuery] int pageSize,
        [FromServices] IListRepositoryPipelineRunsUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new RepositoryPipelineRunsQuery(repositoryId, page <= 0 ? 1 : page, pageSize <= 0 ? 50 : pageSize, ct)));

    // Both ids come from the route, so the use case can check that the run belongs to the
    // repository.
    [HttpGet(Repository + "/pipelines/runs/{runId:long}/log")]
    [ProducesResponseType(typeof(ResponseDevOpsPipelineRunLog), StatusCodes.Status200OK)]
    public async Task<IActionResult> RunLog(long repositoryId, long runId, [FromServices] IGetRepositoryPipelineRunLogUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new RepositoryPipelineRunLogQuery(repositoryId, runId, ct)));

    // Cancelling is a POST without a body; the outcome comes back as a generic operation response.
    [HttpPost(Repository + "/pipelines/runs/{runId:long}/cancel")]
    [ProducesResponseType(typeof(ResponseDevOpsOperation), StatusCodes.Status200OK)]
    public async Task<IActionResult> CancelRun(long repositoryId, long runId, [FromServices] ICancelRepositoryPipelineRunUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new CancelPipelineRunCommand(repositoryId, runId, ct)));

    // Dispatch takes its own request type and returns a generic operation result, unlike Run
    // below, which returns an execution response.
    [HttpPost(Repository + "/pipelines/dispatch")]
    [ProducesResponseType(typeof(ResponseDevOpsOperation), StatusCodes.Status200OK)]
    public async Task<IActionResult> Dispatch(long repositoryId, [FromBody] RequestDispatchDevOpsPipeline request,
        [FromServices] IDispatchRepositoryPipelineUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new DispatchPipelineCommand(repositoryId, request, ct)));

    [HttpPost(Repository + "/pipelines/run")]
    [ProducesResponseType(typeof(ResponseDevOpsPipelineExecution), StatusCodes.Status200OK)]
    public async Task<IActionResult> Run(long repositoryId, [FromBody] RequestRunDevOpsPipeline request,
        [FromServices] IRunRepositoryPipelineUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new RunPipelineCommand(repositoryId, request, ct)));

    // The "runners" route is served by the pipeline-agent use case, while "agents" below uses the
    // deployment-agent use case.
    [HttpGet(Repository + "/pipelines/runners")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseDevOpsPipelineAgent>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Runners(long repositoryId, [FromServices] IListRepositoryPipelineAgentsUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new RepositoryPipelineAgentsQuery(repositoryId, ct)));

    [HttpGet(Repository + "/pipelines/agents")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseDevOpsDeploymentAgent>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Agents(long repositoryId, [FromServices] IListRepositoryDeploymentAgentsUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new RepositoryDeploymentAgentsQuery(repositoryId, ct)));

    // One action serves both create and update: on POST the route has no agentId, so it binds
    // null; on PUT it carries the route value. The use case gets both cases through the same
    // command.
    [HttpPost(Repository + "/pipelines/agents")]
    [HttpPut(Repository + "/pipelines/agents/{agentId:long}")]
    [ProducesResponseType(typeof(ResponseDevOpsDeploymentAgentSave), StatusCodes.Status200OK)]
    public async Task<IActionResult> SaveAgent(long repositoryId, long? agentId, [FromBody] RequestSaveDevOpsDeploymentAgent request,
        [FromServices] ISaveRepositoryDeploymentAgentUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new SaveDeploymentAgentCommand(repositoryId, agentId, request, ct)));

    [HttpGet(Repository + "/pipelines/artifacts")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseDevOpsPipelineArtifact>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Artifacts(long repositoryId, [FromServices] IListRepositoryPipelineArtifactsUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new RepositoryPipelineArtifactsQuery(repositoryId, ct)));

    // The use case returns both the bytes and the name for the download.
    [HttpGet(Repository + "/pipelines/artifacts/{artifactId:long}/download")]
    [ProducesResponseType(typeof(FileContentResult), StatusCodes.Status200OK)]
    public async Task<IActionResult> DownloadArtifact(long repositoryId, long artifactId,
        [FromServices] IDownloadRepositoryPipelineArtifactUseCase useCase, CancellationToken ct)
    {
        var download = await useCase.Execute(new DownloadPipelineArtifactQuery(repositoryId, artifactId, ct));
        // The response is always labelled application/zip whatever the artifact holds, and
        // FileName becomes the attachment name in Content-Disposition.
        return File(download.Content, "application/zip", download.FileName);
    }

    [HttpGet(Repository + "/pipeline-definitions")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseDevOpsPipelineDefinition>), StatusCodes.Status200OK)]
    public async Task<IActionResult> PipelineDefinitions(long repositoryId, [FromServices] IListRepositoryPipelineDefinitionsUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new RepositoryPipelineDefinitionsQuery(repositoryId, ct)));

    // As with SaveAgent, POST binds definitionId as null and PUT supplies it from the route.
    [HttpPost(Repository + "/pipeline-definitions")]
    [HttpPut(Repository + "/pipeline-definitions/{definitionId:long}")]
    [ProducesResponseType(typeof(ResponseDevOpsPipelineDefinition), StatusCodes.Status200OK)]
    public async Task<IActionResult> SavePipelineDefinition(long repositoryId, long? definitionId, [FromBody] RequestSaveDevOpsPipelineDefinition request,
        [FromServices] ISaveRepositoryPipelineDefinitionUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new SavePipelineDefinitionCommand(repositoryId, definitionId, request, ct)));

    [HttpGet(Repository + "/release-definitions")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseDevOpsReleaseDefinition>), StatusCodes.Status200OK)]
    public async Task<IActionResult> ReleaseDefinitions(long repositoryId, [FromServices] IListRepositoryReleaseDefinitionsUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new RepositoryReleaseDefinitionsQuery(repositoryId, ct)));

    // POST binds definitionId as null and PUT takes it from the route.
    [HttpPost(Repository + "/release-definitions")]
    [HttpPut(Repository + "/release-definitions/{definitionId:long}")]
    [ProducesResponseType(typeof(ResponseDevOpsReleaseDefinition), StatusCodes.Status200OK)]
    public async Task<IActionResult> SaveReleaseDefinition(long repositoryId, long? definitionId, [FromBody] RequestSaveDevOpsReleaseDefinition request,
        [FromServices] ISaveRepositoryReleaseDefinitionUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new SaveReleaseDefinitionCommand(repositoryId, definitionId, request, ct)));

    [HttpGet(Repository + "/releases")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseDevOpsRelease>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Releases(long repositoryId, [FromServices] IListRepositoryReleasesUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new RepositoryReleasesQuery(repositoryId, ct)));

    [HttpPost(Repository + "/releases")]
    [ProducesResponseType(typeof(ResponseDevOpsRelease), StatusCodes.Status200OK)]
    public async Task<IActionResult> CreateRelease(long repositoryId, [FromBody] RequestCreateDevOpsRelease request,
        [FromServices] ICreateRepositoryReleaseUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new CreateReleaseCommand(repositoryId, request, ct)));

    // releaseId comes from the route and the deploy options come from the body; the updated
    // release is returned.
    [HttpPost(Repository + "/releases/{releaseId:long}/deploy")]
    [ProducesResponseType(typeof(ResponseDevOpsRelease), StatusCodes.Status200OK)]
    public async Task<IActionResult> Deploy(long repositoryId, long releaseId, [FromBody] RequestDeployDevOpsRelease request,
        [FromServices] IDeployRepositoryReleaseUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new DeployReleaseCommand(repositoryId, releaseId, request, ct)));

    // This route has no repository prefix and the use case receives only the token, so any
    // narrowing to what the caller may see happens inside the use case.
    [HttpGet("access")]
    [ProducesResponseType(typeof(ResponseDevOpsAccessBoard), StatusCodes.Status200OK)]
    public async Task<IActionResult> Access([FromServices] IListDevOpsAccessUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(ct));

    // The body carries every identifier for the access entry, because this route has no ids.
    [HttpPut("access")]
    [ProducesResponseType(typeof(ResponseDevOpsRepositoryAccess), StatusCodes.Status200OK)]
    public async Task<IActionResult> SaveAccess([FromBody] RequestSaveDevOpsRepositoryAccess request, [FromServices] ISaveDevOpsAccessUseCase useCase,
        CancellationToken ct) =>
        Ok(await useCase.Execute(new SaveDevOpsAccessCommand(request, ct)));

    // One access entry is identified by the repository id and user id pair in the route.
    [HttpDelete("access/{repositoryId:long}/{userId:long}")]
    [ProducesResponseType(typeof(ResponseDevOpsOperation), StatusCodes.Status200OK)]
    public async Task<IActionResult> DeleteAccess(long repositoryId, long userId, [FromServices] IDeleteDevOpsAccessUseCase useCase, CancellationToken ct) =>
        Ok(await useCase.Execute(new DeleteDevOpsAccessCommand(repositoryId, userId, ct)));
}
