/*
 * Lets an update flow load a job by id and mark it updated.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Job;

public interface IJobUpdateOnlyRepository
{
    Task<Entities.Job?> GetById(long id);
    void Update(Entities.Job job);
}
