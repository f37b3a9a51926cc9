/*
 * Routes job CRUD requests to application use cases, each injected per action through
 * [FromServices]. The controller holds no state and catches nothing, so any exception thrown by a
 * use case propagates out of the action. At class level, access requires authentication and the
 * HR_CORE commercial module. GetById, Create and Update further restrict callers to three roles,
 * while GetAll is open to any authenticated user in a tenant with the module.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.Job.Commands.Register;
using Belnero.Backend.Application.UseCases.Job.Commands.Update;
using Belnero.Backend.Application.UseCases.Job.Queries.GetById;
using Belnero.Backend.Application.UseCases.Job.Queries.List;
using Belnero.Shared.Request.Job;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.Api.Controllers;

[ApiController]
[Route("api/[controller]")]
[Authorize]
[RequireCommercialModule("HR_CORE")]
public class JobController : ControllerBase
{
    /// <summary>
    /// Unlike the other actions, GetAll has no role restriction beyond the class-level attributes.
    /// </summary>
    [HttpGet]
    [ProducesResponseType(typeof(IEnumerable<Belnero.Shared.Response.Job.ResponseJob>), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status401Unauthorized)]
    public async Task<IActionResult> GetAll([FromServices] IListJobsUseCase jobUseCase)
    {
        // The list query takes no filter here, so null is passed as its input.
        var response = await jobUseCase.Execute(null);
        return Ok(response);
    }

    /// <summary>
    /// Busca um cargo de organização por ID
    /// </summary>
    /// <param name="id">ID do cargo</param>
    /// <param name="getJob">Serviço injetado</param>
    /// <returns>Cargo</returns>
    [HttpGet("{id:long}")]
    [Authorize(Roles = "Administrator,Company Administrator,People Manager")]
    [ProducesResponseType(typeof(Belnero.Shared.Response.Job.ResponseJob), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetById([FromRoute] long id, [FromServices] IGetJobByIdUseCase getJob)
    {
        // The use case's result is always returned with 200; any not-found outcome must come from
        // the use case itself.
        var response = await getJob.Execute(id);
        return Ok(response);
    }

    /// <summary>
    /// Cria um novo cargo de organização
    /// </summary>
    /// <param name="request">Dados do cargo</param>
    /// <param name="registerJob">Serviço injetado</param>
    /// <returns>Cargo criado</returns>
    [HttpPost]
    [Authorize(Roles = "Administrator,Company Administrator,People Manager")]
    [ProducesResponseType(typeof(Belnero.Shared.Response.Job.ResponseJob), StatusCodes.Status201Created)]
    public async Task<IActionResult> Create([FromBody] RequestJob request, [FromServices] IRegisterJobUseCase registerJob)
    {
        var response = await registerJob.Execute(request);
        // The location passed to Created is an empty string, so the 201 response does not point at
        // the new job.
        return Created(string.Empty, response);
    }

    /// <summary>
    /// Atualiza um cargo de organização
    /// </summary>
    /// <param name="request">Dados do cargo</param>
    /// <param name="updateJob">Serviço injetado</param>
    /// <returns>Cargo atualizado</returns>
    [HttpPut]
    [Authorize(Roles = "Administrator,Company Administrator,People Manager")]
    [ProducesResponseType(typeof(Belnero.Shared.Response.Job.ResponseJob), StatusCodes.Status200OK)]
    public async Task<IActionResult> Update([FromBody] RequestJob request, [FromServices] IUpdateJobUseCase updateJob)
    {
        // The route carries no id, so the job to update must be identified by data inside
        // RequestJob.
        var response = await updateJob.Execute(request);
        return Ok(response);
    }
}
