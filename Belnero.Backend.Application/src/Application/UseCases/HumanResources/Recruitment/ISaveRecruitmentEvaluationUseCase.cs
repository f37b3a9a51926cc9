/*
 * Declares an asynchronous contract that maps a RequestRecruitmentEvaluation to a
 * ResponseRecruitmentEvaluation, with both types drawn from the shared user namespaces.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public interface ISaveRecruitmentEvaluationUseCase
{
    Task<ResponseRecruitmentEvaluation> Execute(RequestRecruitmentEvaluation request);
}
