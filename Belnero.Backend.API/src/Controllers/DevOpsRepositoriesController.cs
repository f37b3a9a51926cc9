/*
 * Exposes HTTP endpoints for DevOps repositories and hands each request to a use case injected per
 * action, which does all the work. Every action follows the same path: route values, query strings
 * or the body are folded into a query or command object together with the request's cancellation
 * token. The use case's result is then wrapped in a 200 or 201 response. The controller keeps no
 * state of its own. Any defaulting of paging, state or ref values happens here, before the use
 * case is called.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.DevOps;
using Belnero.Shared.Request.DevOps;
using Belnero.Shared.Response.DevOps;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// Every action needs a signed-in user and a company licensed for BELNERO_DEVOPS. Only Sync and
/// Create also require an administration role. File, branch, tag and pull-request changes are open
/// to any signed-in user who passes these two checks.
/// </summary>
[ApiController]
[Authorize]
[RequireCommercialModule(new[] { "BELNERO_DEVOPS" })]
[Route("api/devops/repositories")]
public sealed class DevOpsRepositoriesController : ControllerBase
{
    // ASP.NET Core reads a comma-separated Roles value as alternatives, so a user in any one of
    // these three roles passes. Sync and Create attach this on top of the class-level [Authorize].
    private const string AdministrationRoles = "Administrator,Company Administrator,DevOps Administrator";

    // Returns the whole repository board. It takes no input beyond the cancellation token.
    [HttpGet]
    [ProducesResponseType(typeof(ResponseDevOpsRepositoryBoard), StatusCodes.Status200OK)]
    public async Task<IActionResult> List([FromServices] IListDevOpsRepositoriesUseCase useCase, CancellationToken ct)
    {
        var response = await useCase.Execute(ct);
        return Ok(response);
    }

    // Uses the same response type as List, so callers receive the refreshed board directly.
    [HttpPost("sync")]
    [Authorize(Roles = AdministrationRoles)]
    [ProducesResponseType(typeof(ResponseDevOpsRepositoryBoard), StatusCodes.Status200OK)]
    public async Task<IActionResult> Sync([FromServices] ISyncDevOpsRepositoriesUseCase useCase, CancellationToken ct)
    {
        var response = await useCase.Execute(ct);
        return Ok(response);
    }

    [HttpPost]
    [Authorize(Roles = AdministrationRoles)]
    [ProducesResponseType(typeof(ResponseDevOpsRepository), StatusCodes.Status201Created)]
    public async Task<IActionResult> Create(
        [FromBody] RequestCreateDevOpsRepository request,
        [FromServices] ICreateDevOpsRepositoryUseCase useCase,
        CancellationToken ct)
    {
        // The request body and the token travel together in one command, so the use case sees
        // cancellation along with the data.
        var response = await useCase.Execute(new CreateRepositoryCommand(request, ct));
        // The Location header is built from the Id the use case returns, so it points at the new
        // repository's route.
        return Created($"/api/devops/repositories/{response.Id}", response);
    }

    [HttpGet("{repositoryId:long}/files")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseRepositoryFile>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Files(
        long repositoryId,
        [FromQuery] string path,
        [FromQuery(Name = "ref")] string reference,
        [FromServices] IListRepositoryFilesUseCase useCase,
        CancellationToken ct)
    {
        // A missing path or ref is turned into an empty string, so the use case never receives
        // null for either.
        var response = await useCase.Execute(
            new RepositoryFilesQuery(repositoryId, path ?? string.Empty, reference ?? string.Empty, ct));
        return Ok(response);
    }

    [HttpGet("{repositoryId:long}/file")]
    [ProducesResponseType(typeof(ResponseRepositoryFileContent), StatusCodes.Status200OK)]
    public async Task<IActionResult> File(
        long repositoryId,
        [FromQuery] string path,
        [FromQuery(Name = "ref")] string reference,
        [FromServices] IGetRepositoryFileUseCase useCase,
        CancellationToken ct)
    {
        // Unlike Files, only ref is defaulted to empty here. The path is passed on exactly as
        // bound from the query string.
        var response = await useCase.Execute(
            new RepositoryFileQuery(repositoryId, path, reference ?? string.Empty, ct));
        return Ok(response);
    }

    [HttpPut("{repositoryId:long}/files")]
    [ProducesResponseType(typeof(ResponseDevOpsOperation), StatusCodes.Status200OK)]
    public async Task<IActionResult> SaveFile(
        long repositoryId,
        [FromBody] RequestSaveRepositoryFile request,
        [FromServices] ISaveRepositoryFileUseCase useCase,
        CancellationToken ct)
    {
        var response = await useCase.Execute(new SaveRepositoryFileCommand(repositoryId, request, ct));
        return Ok(response);
    }

    [HttpPost("{repositoryId:long}/files/delete")]
    [ProducesResponseType(typeof(ResponseDevOpsOperation), StatusCodes.Status200OK)]
    public async Task<IActionResult> DeleteFile(
        long repositoryId,
        [FromBody] RequestDeleteRepositoryFile request,
        [FromServices] IDeleteRepositoryFileUseCase useCase,
        CancellationToken ct)
    {
        var response = await useCase.Execute(new DeleteRepositoryFileCommand(repositoryId, request, ct));
        return Ok(response);
    }

    [HttpGet("{repositoryId:long}/commits")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseGitCommit>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Commits(
        long repositoryId,
        [FromQuery(Name = "ref")] string reference,
        [FromQuery] string path,
        [FromQuery] int page,
        [FromQuery] int pageSize,
        [FromServices] IListRepositoryCommitsUseCase useCase,
        CancellationToken ct)
    {
        // ref and path are passed as bound. An absent or non-positive page becomes 1, and an
        // absent or non-positive pageSize becomes 50. For example, page=0 and pageSize=-5 reach
        // the use case as 1 and 50, while page=3 and pageSize=20 pass through unchanged.
        var response = await useCase.Execute(
            new RepositoryCommitsQuery(repositoryId, reference, path, page <= 0 ? 1 : page, pageSize <= 0 ? 50 : pageSize, ct));
        return Ok(response);
    }

    [HttpGet("{repositoryId:long}/branches")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseGitBranch>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Branches(
        long repositoryId,
        [FromServices] IListRepositoryBranchesUseCase useCase,
        CancellationToken ct)
    {
        // Branches are not paged; only the repository id reaches the use case.
        var response = await useCase.Execute(new RepositoryBranchesQuery(repositoryId, ct));
        return Ok(response);
    }

    [HttpPost("{repositoryId:long}/branches")]
    [ProducesResponseType(typeof(ResponseDevOpsOperation), StatusCodes.Status201Created)]
    public async Task<IActionResult> CreateBranch(
        long repositoryId,
        [FromBody] RequestCreateGitBranch request,
        [FromServices] ICreateRepositoryBranchUseCase useCase,
        CancellationToken ct)
    {
        var response = await useCase.Execute(new CreateBranchCommand(repositoryId, request, ct));
        // Returns 201 with an empty Location, because no URL for the new branch is built here.
        return Created(string.Empty, response);
    }

    [HttpDelete("{repositoryId:long}/branches")]
    [ProducesResponseType(typeof(ResponseDevOpsOperation), StatusCodes.Status200OK)]
    public async Task<IActionResult> DeleteBranch(
        long repositoryId,
        [FromQuery] string name,
        [FromServices] IDeleteRepositoryBranchUseCase useCase,
        CancellationToken ct)
    {
        // The branch to delete is named in the query string, not in the route or the body.
        var response = await useCase.Execute(new DeleteBranchCommand(repositoryId, name, ct));
        return Ok(response);
    }

    [HttpGet("{repositoryId:long}/pull-requests")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseGitPullRequest>), StatusCodes.Status200OK)]
    public async Task<IActionResult> PullRequests(
        long repositoryId,
        [FromQuery] string state,
        [FromQuery] int page,
        [FromQuery] int pageSize,
        [FromServices] IListRepositoryPullRequestsUseCase useCase,
        CancellationToken ct)
    {
        // A null, empty or whitespace-only state becomes "open". Paging defaults work as in
        // Commits: page 1 and page size 50.
        var response = await useCase.Execute(
            new RepositoryPullRequestsQuery(
                repositoryId,
                string.IsNullOrWhiteSpace(state) ? "open" : state,
                page <= 0 ? 1 : page,
                pageSize <= 0 ? 50 : pageSize,
                ct));
        return Ok(response);
    }

    [HttpPost("{repositoryId:long}/pull-requests")]
    [ProducesResponseType(typeof(ResponseGitPullRequest), StatusCodes.Status201Created)]
    public async Task<IActionResult> CreatePullRequest(
        long repositoryId,
        [FromBody] RequestCreatePullRequest request,
        [FromServices] ICreateRepositoryPullRequestUseCase useCase,
        CancellationToken ct)
    {
        var response = await useCase.Execute(new CreatePullRequestCommand(repositoryId, request, ct));
        // Like CreateBranch, this answers 201 with an empty Location and the created pull request
        // as the body.
        return Created(string.Empty, response);
    }

    // Both route segments must parse as long. Otherwise the route does not match and this action
    // is not selected.
    [HttpPost("{repositoryId:long}/pull-requests/{number:long}/merge")]
    [ProducesResponseType(typeof(ResponseDevOpsOperation), StatusCodes.Status200OK)]
    public async Task<IActionResult> MergePullRequest(
        long repositoryId,
        long number,
        [FromBody] RequestMergePullRequest request,
        [FromServices] IMergeRepositoryPullRequestUseCase useCase,
        CancellationToken ct)
    {
        // The pull-request number from the route and the merge options from the body are sent
        // together in one command.
        var response = await useCase.Execute(new MergePullRequestCommand(repositoryId, number, request, ct));
        return Ok(response);
    }

    [HttpGet("{repositoryId:long}/tags")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseGitTag>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Tags(
        long repositoryId,
        [FromQuery] int page,
        [FromQuery] int pageSize,
        [FromServices] IListRepositoryTagsUseCase useCase,
        CancellationToken ct)
    {
        // Tags default to a page size of 100 rather than the 50 used by Commits and PullRequests.
        // For example, pageSize=0 becomes 100.
        var response = await useCase.Execute(
            new RepositoryTagsQuery(repositoryId, page <= 0 ? 1 : page, pageSize <= 0 ? 100 : pageSize, ct));
        return Ok(response);
    }

    [HttpPost("{repositoryId:long}/tags")]
    [ProducesResponseType(typeof(ResponseDevOpsOperation), StatusCodes.Status201Created)]
    public async Task<IActionResult> CreateTag(
        long repositoryId,
        [FromBody] RequestCreateGitTag request,
        [FromServices] ICreateRepositoryTagUseCase useCase,
        CancellationToken ct)
    {
        var response = await useCase.Execute(new CreateTagCommand(repositoryId, request, ct));
        // Returns 201 with an empty Location, as CreateBranch does.
        return Created(string.Empty, response);
    }

    [HttpDelete("{repositoryId:long}/tags")]
    [ProducesResponseType(typeof(ResponseDevOpsOperation), StatusCodes.Status200OK)]
    public async Task<IActionResult> DeleteTag(
        long repositoryId,
        [FromQuery] string name,
        [FromServices] IDeleteRepositoryTagUseCase useCase,
        CancellationToken ct)
    {
        // As with DeleteBranch, the tag name comes from the query string.
        var response = await useCase.Execute(new DeleteTagCommand(repositoryId, name, ct));
        return Ok(response);
    }
}
