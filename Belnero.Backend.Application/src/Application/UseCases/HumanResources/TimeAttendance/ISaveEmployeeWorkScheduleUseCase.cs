/*
 * Declares an asynchronous contract that maps a RequestEmployeeWorkSchedule to a
 * ResponseEmployeeWorkSchedule, kept separate from the plain work-schedule contract.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

public interface ISaveEmployeeWorkScheduleUseCase
{
    Task<ResponseEmployeeWorkSchedule> Execute(RequestEmployeeWorkSchedule request);
}
