/*
 * Declares an asynchronous contract that maps a RequestTimeEntry to its matching ResponseTimeEntry
 * result.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

public interface ISaveTimeEntryUseCase
{
    Task<ResponseTimeEntry> Execute(RequestTimeEntry request);
}
