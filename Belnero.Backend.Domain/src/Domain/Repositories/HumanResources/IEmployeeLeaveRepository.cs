/*
 * Declares company-scoped storage for employee leave requests: list, get by id plus company id
 * (null when absent), async add, and synchronous update.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.HumanResources;

public interface IEmployeeLeaveRepository
{
    Task<IList<EmployeeLeaveRequest>> ListByCompanyAsync(long companyId, CancellationToken ct = default);
    Task<EmployeeLeaveRequest?> GetByIdAsync(long id, long companyId, CancellationToken ct = default);
    Task AddAsync(EmployeeLeaveRequest leaveRequest, CancellationToken ct = default);
    void Update(EmployeeLeaveRequest leaveRequest);
}
