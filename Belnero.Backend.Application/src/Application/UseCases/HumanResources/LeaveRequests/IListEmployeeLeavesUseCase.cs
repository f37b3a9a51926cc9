/*
 * Contract for listing the current company's employee leave requests.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.LeaveRequests;

public interface IListEmployeeLeavesUseCase
{
    Task<IList<ResponseEmployeeLeave>> Execute();
}
