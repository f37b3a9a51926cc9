/*
 * Declares an asynchronous contract that maps a RequestRecruitmentInterview to a
 * ResponseRecruitmentInterview, with both types drawn from the shared user namespaces.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public interface ISaveRecruitmentInterviewUseCase
{
    Task<ResponseRecruitmentInterview> Execute(RequestRecruitmentInterview request);
}
