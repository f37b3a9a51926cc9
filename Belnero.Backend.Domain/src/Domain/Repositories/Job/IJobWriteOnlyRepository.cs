/*
 * Adds a job, or deletes one by its id; both calls are awaited.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Job;

public interface IJobWriteOnlyRepository
{
    Task Add(Entities.Job job);
    Task Delete(long id);
}
