/*
 * Contract for listing employee benefits, returned as a list of responses.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Benefits;

public interface IListEmployeeBenefitsUseCase
{
    Task<IList<ResponseEmployeeBenefit>> Execute();
}
