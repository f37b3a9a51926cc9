/*
 * Adds an assignment, or deletes one by id; both calls are awaited.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.JobAssignment;

public interface IJobAssignmentWriteOnlyRepository
{
    Task Add(Entities.JobAssignment jobAssignment);
    Task Delete(long id);
}
