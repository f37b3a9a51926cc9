/*
 * Declares an asynchronous contract that maps a RequestRecruitmentPipelineStage to a
 * ResponseRecruitmentPipelineStage, using the shared user request and response types.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public interface ISaveRecruitmentPipelineStageUseCase
{
    Task<ResponseRecruitmentPipelineStage> Execute(RequestRecruitmentPipelineStage request);
}
