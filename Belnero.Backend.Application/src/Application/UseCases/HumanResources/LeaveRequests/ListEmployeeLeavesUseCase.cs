/*
 * Lists every leave request of the logged user's company and maps each one. EmployeeLeaveMapper is
 * shared with the save use case, which uses it for its single-record response.
 */
using Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.LeaveRequests;

internal static class EmployeeLeaveMapper
{
    /// <summary>
    /// Starts from the generated mapping, then copies identifier, name and email from leave.User,
    /// so each leave must arrive with its User loaded.
    /// </summary>
    public static ResponseEmployeeLeave Map(EmployeeLeaveRequest leave)
    {
        var response = leave.MapToResponseEmployeeLeave();
        response.UserIdentifier = leave.User.UserIdentifier;
        response.EmployeeName = leave.User.Name;
        response.EmployeeEmail = leave.User.Email;
        return response;
    }
}

public sealed class ListEmployeeLeavesUseCase(ILoggedUser loggedUser, IEmployeeLeaveRepository repository)
    : UseCaseBaseWithoutRequest<IList<ResponseEmployeeLeave>>, IListEmployeeLeavesUseCase
{
    protected override async Task<IList<ResponseEmployeeLeave>> ExecuteCore()
    {
        // The company is resolved through the shared HR helper before the repository query runs.
        var leaves = await repository.ListByCompanyAsync(await ListEmployeesUseCase.CurrentCompany(loggedUser));
        return leaves.Select(EmployeeLeaveMapper.Map).ToList();
    }
}
