/*
 * Declares an asynchronous lookup that takes a numeric long id and yields a single ResponseJob.
 */
using Belnero.Shared.Response.Job;

namespace Belnero.Backend.Application.UseCases.Job.Queries.GetById;

public interface IGetJobByIdUseCase
{
    Task<ResponseJob> Execute(long id);
}
