/*
 * Declares company-scoped storage for employee documents: list, get by id plus company id (null
 * when absent), async add, and synchronous update.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.HumanResources;

public interface IEmployeeDocumentRepository
{
    Task<IList<EmployeeDocument>> ListByCompanyAsync(long companyId, CancellationToken ct = default);
    Task<EmployeeDocument?> GetByIdAsync(long id, long companyId, CancellationToken ct = default);
    Task AddAsync(EmployeeDocument document, CancellationToken ct = default);
    void Update(EmployeeDocument document);
}
