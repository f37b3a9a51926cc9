/*
 * Declares storage for employee payroll records: list, get, add and update, plus a lookup of one
 * user's record for a competence year and month.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.HumanResources;

public interface IEmployeePayrollRepository
{
    Task<IList<EmployeePayrollRecord>> ListByCompanyAsync(long companyId, CancellationToken ct = default);
    Task<EmployeePayrollRecord?> GetByIdAsync(long id, long companyId, CancellationToken ct = default);
    /// <summary>
    /// Year and month are plain ints with no range in the signature; null when that user has no
    /// record for that competence.
    /// </summary>
    Task<EmployeePayrollRecord?> GetByCompetenceAsync(long companyId, long userId, int year, int month,
        CancellationToken ct = default);
    Task AddAsync(EmployeePayrollRecord payroll, CancellationToken ct = default);
    void Update(EmployeePayrollRecord payroll);
}
