/*
 * Contract for listing one page of employees, paged by PageParams.
 */
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;

public interface IListEmployeesUseCase
{
    Task<IList<ResponseEmployee>> Execute(PageParams request);
}
