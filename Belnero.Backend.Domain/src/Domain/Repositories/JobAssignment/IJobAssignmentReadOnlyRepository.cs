/*
 * Read-side queries over job assignments, by id, by user or by job.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.JobAssignment;

public interface IJobAssignmentReadOnlyRepository
{
    Task<IEnumerable<Entities.JobAssignment>> GetAll();
    Task<Entities.JobAssignment?> GetById(long id);
    Task<IEnumerable<Entities.JobAssignment>> GetByUserId(long userId);
    Task<IEnumerable<Entities.JobAssignment>> GetByJobId(long jobId);
    /// <summary>
    /// Returns a single nullable assignment per user, unlike the list returned by
    /// GetAssignmentHistory.
    /// </summary>
    Task<Entities.JobAssignment?> GetActiveAssignmentByUserId(long userId);
    Task<IEnumerable<Entities.JobAssignment>> GetAssignmentHistory(long userId);
}
