/*
 * Queries and stages changes for jobs through the EF Core context, with Active acting as a
 * soft-delete flag that every query respects. List queries return untracked results ordered by
 * DisplayOrder and then Name, so lower DisplayOrder values appear first. The Exists checks support
 * code uniqueness when creating and when updating. Writes only stage changes and never save, and
 * the update-path GetById returns a tracked entity for editing.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Job;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public class JobRepository(PartnerWordDbContext dbContext) : IJobReadOnlyRepository, IJobWriteOnlyRepository, IJobUpdateOnlyRepository
{
    private readonly PartnerWordDbContext _dbContext = dbContext;

    /// <summary>
    /// Includes Company, which is null for jobs not tied to a company.
    /// </summary>
    public async Task<IEnumerable<Job>> GetAll()
    {
        return await _dbContext.Set<Job>()
                                .AsNoTracking()
                                .Include(j => j.Company)
                                .Where(j => j.Active)
                                .OrderBy(j => j.DisplayOrder)
                                .ThenBy(j => j.Name)
                                .ToListAsync();
    }

    public async Task<Job?> GetById(long id)
    {
        return await _dbContext.Set<Job>()
                                .AsNoTracking()
                                .Include(j => j.Company)
                                .FirstOrDefaultAsync(j => j.Id == id && j.Active);
    }

    /// <summary>
    /// Code matching is an equality test run in the database, so whether case matters depends on
    /// the column collation.
    /// </summary>
    public async Task<Job?> GetByCode(string code)
    {
        return await _dbContext.Set<Job>()
                                .AsNoTracking()
                                .Include(j => j.Company)
                                .FirstOrDefaultAsync(j => j.Code == code && j.Active);
    }

    public async Task<IEnumerable<Job>> GetByCompanyId(long companyId)
    {
        return await _dbContext.Set<Job>()
                                .AsNoTracking()
                                .Where(j => j.CompanyId == companyId && j.Active)
                                .OrderBy(j => j.DisplayOrder)
                                .ThenBy(j => j.Name)
                                .ToListAsync();
    }

    /// <summary>
    /// For companyId 7, this returns jobs with CompanyId 7 and jobs with no company. Within each
    /// DisplayOrder, the extra Department ordering groups jobs by department before sorting by
    /// name.
    /// </summary>
    public async Task<IEnumerable<Job>> GetAvailableForCompany(long companyId)
    {
        // Jobs disponíveis = jobs específicos da empresa ou jobs globais
        return await _dbContext.Set<Job>()
                                .AsNoTracking()
                                .Where(j => (j.CompanyId == companyId || j.CompanyId == null) && j.Active)
                                .OrderBy(j => j.DisplayOrder)
                                .ThenBy(j => j.Department)
                                .ThenBy(j => j.Name)
                                .ToListAsync();
    }

    /// <summary>
    /// Orders only by Name, ignoring DisplayOrder, unlike the other list queries.
    /// </summary>
    public async Task<IEnumerable<Job>> GetByDepartment(string department)
    {
        return await _dbContext.Set<Job>()
                                .AsNoTracking()
                                .Where(j => j.Department == department && j.Active)
                                .OrderBy(j => j.Name)
                                .ToListAsync();
    }

    /// <summary>
    /// Two flags must hold: IsStatusActive is a status separate from Active, which marks soft
    /// deletion, so an inactive-status job that was never deleted is left out.
    /// </summary>
    public async Task<IEnumerable<Job>> GetActiveJobs()
    {
        return await _dbContext.Set<Job>()
                                .AsNoTracking()
                                .Where(j => j.IsStatusActive && j.Active)
                                .OrderBy(j => j.DisplayOrder)
                                .ThenBy(j => j.Name)
                                .ToListAsync();
    }

    /// <summary>
    /// Use before creating a job: soft-deleted jobs do not block reuse of their code.
    /// </summary>
    public async Task<bool> ExistsByCode(string code)
    {
        return await _dbContext.Set<Job>()
                                .AsNoTracking()
                                .AnyAsync(j => j.Code == code && j.Active);
    }

    /// <summary>
    /// Use before updating. If job 5 already has code "X", calling ExistsAnotherByCode("X", 5)
    /// returns false, because the job's own row is excluded. It returns true only if a different
    /// active job holds "X".
    /// </summary>
    public async Task<bool> ExistsAnotherByCode(string code, long id)
    {
        return await _dbContext.Set<Job>()
                                .AsNoTracking()
                                .AnyAsync(j => j.Code == code && j.Id != id && j.Active);
    }

    public async Task Add(Job job)
    {
        await _dbContext.Set<Job>().AddAsync(job);
    }

    /// <summary>
    /// Soft delete: sets Active to false and marks the entity modified. A missing id does nothing,
    /// and nothing is written until the caller saves.
    /// </summary>
    public async Task Delete(long id)
    {
        var entity = await _dbContext.Set<Job>().FindAsync(id);
        if (entity != null)
        {
            entity.Active = false;
            _dbContext.Set<Job>().Update(entity);
        }
    }

    /// <summary>
    /// Tracked and without Company, so the caller can change fields and have them persisted when
    /// the context is saved.
    /// </summary>
    async Task<Job?> IJobUpdateOnlyRepository.GetById(long id)
    {
        return await _dbContext.Set<Job>()
                                .FirstOrDefaultAsync(j => j.Id == id && j.Active);
    }

    /// <summary>
    /// Marks all properties modified, which suits a detached entity built outside this context.
    /// </summary>
    public void Update(Job job)
    {
        _dbContext.Set<Job>().Update(job);
    }
}
