/*
 * Contract for creating or updating an employee leave request and returning the saved result.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.LeaveRequests;

public interface ISaveEmployeeLeaveUseCase
{
    Task<ResponseEmployeeLeave> Execute(RequestEmployeeLeave request);
}
