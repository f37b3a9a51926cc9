/*
 * Reads payroll rubrics for one company, and legal tables, which are listed without any company
 * parameter.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.HumanResources;

public interface IPayrollSettingsRepository
{
    Task<IList<PayrollRubric>> ListRubricsAsync(long companyId, CancellationToken ct = default);
    Task<IList<PayrollLegalTable>> ListLegalTablesAsync(CancellationToken ct = default);
}
