/*
 * Declares an asynchronous contract that maps a RequestRecruitmentCandidate to a
 * ResponseRecruitmentCandidate, with both types drawn from the shared user namespaces.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public interface ISaveRecruitmentCandidateUseCase
{
    Task<ResponseRecruitmentCandidate> Execute(RequestRecruitmentCandidate request);
}
