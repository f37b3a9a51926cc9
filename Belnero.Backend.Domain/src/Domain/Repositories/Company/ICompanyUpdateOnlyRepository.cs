/*
 * Declares company updates: load a company for update, mark it updated, link a user with a job,
 * grant all active menus to a role, and grant the default commercial modules.
 */
namespace Belnero.Backend.Domain.Repositories.Company;

public interface ICompanyUpdateOnlyRepository
{
    Task<Entities.Company?> GetByIdForUpdateAsync(long id, CancellationToken ct = default);
    void Update(Entities.Company company);

    Task LinkUserAsync(long userId, long companyId, long jobId, CancellationToken ct = default);
    Task GrantAllActiveMenusToRoleAsync(long companyId, long roleId, CancellationToken ct = default);
    Task GrantDefaultCommercialModulesAsync(long companyId, CancellationToken ct = default);
}
