/*
 * Declares company-scoped storage for employee benefits: list, get by id with company id (null
 * when absent), async add, and synchronous update.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.HumanResources;

public interface IEmployeeBenefitRepository
{
    Task<IList<EmployeeBenefit>> ListByCompanyAsync(long companyId, CancellationToken ct = default);
    Task<EmployeeBenefit?> GetByIdAsync(long id, long companyId, CancellationToken ct = default);
    Task AddAsync(EmployeeBenefit benefit, CancellationToken ct = default);
    void Update(EmployeeBenefit benefit);
}
