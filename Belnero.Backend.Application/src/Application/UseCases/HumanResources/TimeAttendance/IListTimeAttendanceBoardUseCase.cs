/*
 * Declares an asynchronous contract that takes no input and yields a ResponseTimeAttendanceBoard
 * result.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

public interface IListTimeAttendanceBoardUseCase
{
    Task<ResponseTimeAttendanceBoard> Execute();
}
