/*
 * Contract for fetching a single employee by its Guid identifier.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.GetEmployee;

public interface IGetEmployeeUseCase
{
    Task<ResponseEmployee> Execute(Guid request);
}
