/*
 * Contract for saving one employee benefit and returning the saved benefit as a response.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Benefits;

public interface ISaveEmployeeBenefitUseCase
{
    Task<ResponseEmployeeBenefit> Execute(RequestEmployeeBenefit request);
}
