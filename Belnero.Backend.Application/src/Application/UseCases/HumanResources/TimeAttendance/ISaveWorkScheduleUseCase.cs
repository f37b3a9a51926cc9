/*
 * Declares an asynchronous contract that maps a RequestWorkSchedule to its matching
 * ResponseWorkSchedule result.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

public interface ISaveWorkScheduleUseCase
{
    Task<ResponseWorkSchedule> Execute(RequestWorkSchedule request);
}
