/*
 * Reads and writes job assignments through the EF Core context, treating the Active flag as a
 * soft-delete marker that every query filters on. Read methods load untracked copies with their
 * Job and/or User navigations. The update-path GetById returns a tracked entity instead. Add,
 * Delete and Update only stage changes in the context and never save, so the caller must commit
 * them through the shared context.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.JobAssignment;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public class JobAssignmentRepository(PartnerWordDbContext dbContext) : IJobAssignmentReadOnlyRepository, IJobAssignmentWriteOnlyRepository, IJobAssignmentUpdateOnlyRepository
{
    private readonly PartnerWordDbContext _dbContext = dbContext;

    /// <summary>
    /// Every active assignment with Job and User loaded, newest StartDate first; soft-deleted rows
    /// are excluded.
    /// </summary>
    public async Task<IEnumerable<JobAssignment>> GetAll()
    {
        return await _dbContext.Set<JobAssignment>()
                                .AsNoTracking()
                                .Include(ja => ja.Job)
                                .Include(ja => ja.User)
                                .Where(ja => ja.Active)
                                .OrderByDescending(ja => ja.StartDate)
                                .ToListAsync();
    }

    /// <summary>
    /// Returns null both when the id does not exist and when the row is soft-deleted, so callers
    /// cannot tell the two apart.
    /// </summary>
    public async Task<JobAssignment?> GetById(long id)
    {
        return await _dbContext.Set<JobAssignment>()
                                .AsNoTracking()
                                .Include(ja => ja.Job)
                                .Include(ja => ja.User)
                                .FirstOrDefaultAsync(ja => ja.Id == id && ja.Active);
    }

    /// <summary>
    /// Loads only Job, not User, since the caller already knows which user it asked for.
    /// </summary>
    public async Task<IEnumerable<JobAssignment>> GetByUserId(long userId)
    {
        return await _dbContext.Set<JobAssignment>()
                                .AsNoTracking()
                                .Include(ja => ja.Job)
                                .Where(ja => ja.IdUser == userId && ja.Active)
                                .OrderByDescending(ja => ja.StartDate)
                                .ToListAsync();
    }

    /// <summary>
    /// Loads only User, since the job is fixed by the filter.
    /// </summary>
    public async Task<IEnumerable<JobAssignment>> GetByJobId(long jobId)
    {
        return await _dbContext.Set<JobAssignment>()
                                .AsNoTracking()
                                .Include(ja => ja.User)
                                .Where(ja => ja.JobId == jobId && ja.Active)
                                .OrderByDescending(ja => ja.StartDate)
                                .ToListAsync();
    }

    /// <summary>
    /// An assignment with no EndDate counts as open. If a user has several open rows, ordering by
    /// StartDate descending returns the most recently started one.
    /// </summary>
    public async Task<JobAssignment?> GetActiveAssignmentByUserId(long userId)
    {
        return await _dbContext.Set<JobAssignment>()
                                .AsNoTracking()
                                .Include(ja => ja.Job)
                                .Include(ja => ja.User)
                                .Where(ja => ja.IdUser == userId && ja.EndDate == null && ja.Active)
                                .OrderByDescending(ja => ja.StartDate)
                                .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Covers both open and closed assignments, because it filters only on user and Active.
    /// </summary>
    public async Task<IEnumerable<JobAssignment>> GetAssignmentHistory(long userId)
    {
        return await _dbContext.Set<JobAssignment>()
                                .AsNoTracking()
                                .Include(ja => ja.Job)
                                .Where(ja => ja.IdUser == userId && ja.Active)
                                .OrderByDescending(ja => ja.StartDate)
                                .ToListAsync();
    }

    /// <summary>
    /// Only marks the entity as Added in the context, so no database id is generated until the
    /// caller saves.
    /// </summary>
    public async Task Add(JobAssignment jobAssignment)
    {
        await _dbContext.Set<JobAssignment>().AddAsync(jobAssignment);
    }

    /// <summary>
    /// Soft delete: the row stays in the table with Active set to false. FindAsync does not filter
    /// on Active, so deleting an already inactive row just sets it false again. An unknown id is
    /// silently ignored.
    /// </summary>
    public async Task Delete(long id)
    {
        var entity = await _dbContext.Set<JobAssignment>().FindAsync(id);
        if (entity != null)
        {
            entity.Active = false;
            _dbContext.Set<JobAssignment>().Update(entity);
        }
    }

    /// <summary>
    /// Explicit implementation for the update path: without AsNoTracking or includes, the returned
    /// entity is tracked, so edits to it are picked up when the context is saved.
    /// </summary>
    async Task<JobAssignment?> IJobAssignmentUpdateOnlyRepository.GetById(long id)
    {
        return await _dbContext.Set<JobAssignment>()
                                .FirstOrDefaultAsync(ja => ja.Id == id && ja.Active);
    }

    /// <summary>
    /// Update marks the whole entity as modified, so every column is written on save.
    /// </summary>
    public void Update(JobAssignment jobAssignment)
    {
        _dbContext.Set<JobAssignment>().Update(jobAssignment);
    }
}
