/*
 * Converts time-attendance entities to response types through the generated mapping extensions.
 * Three overloads also copy the user's identifier from the loaded User navigation onto the
 * response.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

internal static class TimeAttendanceMapper
{
    public static ResponseWorkSchedule Map(WorkSchedule item) => item.MapToResponseWorkSchedule();

    /// <summary>
    /// item.User has to be loaded, because its UserIdentifier is read after the generated mapping.
    /// </summary>
    public static ResponseEmployeeWorkSchedule Map(EmployeeWorkSchedule item)
    {
        var response = item.MapToResponseEmployeeWorkSchedule();
        response.UserIdentifier = item.User.UserIdentifier;
        return response;
    }

    public static ResponseTimeEntry Map(TimeEntry item)
    {
        var response = item.MapToResponseTimeEntry();
        response.UserIdentifier = item.User.UserIdentifier;
        return response;
    }

    /// <summary>
    /// The adjustment response is the generated mapping alone, with no user identifier added here.
    /// </summary>
    public static ResponseTimeAdjustment Map(TimeAdjustmentRequest item) => item.MapToResponseTimeAdjustment();

    public static ResponseTimeBankTransaction Map(TimeBankTransaction item)
    {
        var response = item.MapToResponseTimeBankTransaction();
        response.UserIdentifier = item.User.UserIdentifier;
        return response;
    }
}
