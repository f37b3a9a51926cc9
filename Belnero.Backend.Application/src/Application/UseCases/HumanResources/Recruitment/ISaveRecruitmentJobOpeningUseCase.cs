/*
 * Declares an asynchronous contract that maps a RequestRecruitmentJobOpening to a
 * ResponseRecruitmentJobOpening, with both types drawn from the shared user namespaces.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public interface ISaveRecruitmentJobOpeningUseCase
{
    Task<ResponseRecruitmentJobOpening> Execute(RequestRecruitmentJobOpening request);
}
