/*
 * Has its own GetById, so an update flow can load and change an assignment without the read
 * interface.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.JobAssignment;

public interface IJobAssignmentUpdateOnlyRepository
{
    Task<Entities.JobAssignment?> GetById(long id);
    void Update(Entities.JobAssignment jobAssignment);
}
