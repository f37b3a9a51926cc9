/*
 * Read-side queries over jobs, kept separate from the update and write interfaces.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Job;

public interface IJobReadOnlyRepository
{
    Task<IEnumerable<Entities.Job>> GetAll();
    Task<Entities.Job?> GetById(long id);
    Task<Entities.Job?> GetByCode(string code);
    Task<IEnumerable<Entities.Job>> GetByCompanyId(long companyId);
    Task<IEnumerable<Entities.Job>> GetAvailableForCompany(long companyId);
    Task<IEnumerable<Entities.Job>> GetByDepartment(string department);
    Task<IEnumerable<Entities.Job>> GetActiveJobs();
    Task<bool> ExistsByCode(string code);
    /// <summary>
    /// Takes the id of the job being edited so that job can be left out of a code-uniqueness check,
    /// where ExistsByCode would also match the job itself.
    /// </summary>
    Task<bool> ExistsAnotherByCode(string code, long id);
}
