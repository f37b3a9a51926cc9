/*
 * Declares an asynchronous contract that maps a RequestTimeAdjustment to its matching
 * ResponseTimeAdjustment result.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

public interface ISaveTimeAdjustmentUseCase
{
    Task<ResponseTimeAdjustment> Execute(RequestTimeAdjustment request);
}
