/*
 * Exposes recruitment HR endpoints: a board read, six save routes for job openings, pipeline
 * stages, candidates, interviews, evaluations and offers, and the conversion of a candidate into
 * an employee. Each save route forwards the body to its own injected use case and picks the status
 * from the request Id, 201 when it is zero or negative and 200 otherwise, so the same POST both
 * creates and updates. Access needs any of the three listed roles plus the RECRUITMENT module
 * requirement.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.HumanResources.Recruitment;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// Class-level attributes apply to every action, so a new action here inherits both the role list
/// and the module check.
/// </summary>
[Route("api/hr/recruitment")]
[ApiController]
[Authorize(Roles = "Administrator,Company Administrator,Recruitment Manager")]
[RequireCommercialModule("RECRUITMENT")]
public sealed class RecruitmentController : ControllerBase
{
    [HttpGet]
    [ProducesResponseType(typeof(ResponseRecruitmentBoard), StatusCodes.Status200OK)]
    public async Task<IActionResult> Board([FromServices] IListRecruitmentBoardUseCase board)
    {
        // The board is built without any request input, so any filtering or scoping happens inside
        // the use case.
        ResponseRecruitmentBoard result = await board.Execute();
        return Ok(result);
    }

    [HttpPost("job-openings")]
    [ProducesResponseType(typeof(ResponseRecruitmentJobOpening), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveJobOpening([FromBody] RequestRecruitmentJobOpening request, [FromServices] ISaveRecruitmentJobOpeningUseCase save)
    {
        ResponseRecruitmentJobOpening result = await save.Execute(request);
        // Id is read after Execute: a body with Id 0 returns 201 and one with Id 15 returns 200,
        // each with the saved job opening.
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("pipeline-stages")]
    [ProducesResponseType(typeof(ResponseRecruitmentPipelineStage), StatusCodes.Status201Created)]
    public async Task<IActionResult> SavePipelineStage([FromBody] RequestRecruitmentPipelineStage request, [FromServices] ISaveRecruitmentPipelineStageUseCase save)
    {
        ResponseRecruitmentPipelineStage result = await save.Execute(request);
        // Same create-or-update status rule as the job opening route.
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("candidates")]
    [ProducesResponseType(typeof(ResponseRecruitmentCandidate), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveCandidate([FromBody] RequestRecruitmentCandidate request, [FromServices] ISaveRecruitmentCandidateUseCase save)
    {
        ResponseRecruitmentCandidate result = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("interviews")]
    [ProducesResponseType(typeof(ResponseRecruitmentInterview), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveInterview([FromBody] RequestRecruitmentInterview request, [FromServices] ISaveRecruitmentInterviewUseCase save)
    {
        ResponseRecruitmentInterview result = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("evaluations")]
    [ProducesResponseType(typeof(ResponseRecruitmentEvaluation), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveEvaluation([FromBody] RequestRecruitmentEvaluation request, [FromServices] ISaveRecruitmentEvaluationUseCase save)
    {
        ResponseRecruitmentEvaluation result = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("offers")]
    [ProducesResponseType(typeof(ResponseRecruitmentOffer), StatusCodes.Status201Created)]
    public async Task<IActionResult> SaveOffer([FromBody] RequestRecruitmentOffer request, [FromServices] ISaveRecruitmentOfferUseCase save)
    {
        ResponseRecruitmentOffer result = await save.Execute(request);
        return request.Id <= 0 ? Created(string.Empty, result) : Ok(result);
    }

    [HttpPost("convert")]
    [ProducesResponseType(typeof(ResponseEmployee), StatusCodes.Status200OK)]
    public async Task<IActionResult> Convert([FromBody] RequestConvertCandidate request, [FromServices] IConvertCandidateToEmployeeUseCase convert)
    {
        // Conversion has no create/update split: it always answers 200 and returns the employee
        // record rather than the candidate.
        ResponseEmployee result = await convert.Execute(request);
        return Ok(result);
    }
}
