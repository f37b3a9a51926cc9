/*
 * Converts a job entity to its response form through the generated MapToResponseJob mapping.
 */
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.Job;

namespace Belnero.Backend.Application.UseCases.Job;

internal static class JobResponseMapper
{
    public static ResponseJob Map(Domain.Entities.Job job) => job.MapToResponseJob();
}
