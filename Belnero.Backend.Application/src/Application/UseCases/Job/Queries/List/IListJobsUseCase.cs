/*
 * Declares an asynchronous job listing whose optional RequestJob filter defaults to null. The
 * default applies only when the call is made through this interface type.
 */
using Belnero.Shared.Request.Job;
using Belnero.Shared.Response.Job;

namespace Belnero.Backend.Application.UseCases.Job.Queries.List;

public interface IListJobsUseCase
{
    Task<IList<ResponseJob>> Execute(RequestJob? request = null);
}
