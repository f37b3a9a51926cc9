/*
 * Declares an asynchronous contract that maps a RequestRecruitmentOffer to a
 * ResponseRecruitmentOffer, using the shared user request and response types.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public interface ISaveRecruitmentOfferUseCase
{
    Task<ResponseRecruitmentOffer> Execute(RequestRecruitmentOffer request);
}
