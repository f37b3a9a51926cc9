/*
 * Write-side changes to users: field updates, replacing related emails, companies, phones and
 * roles, and context-version bumps.
 */
namespace Belnero.Backend.Domain.Repositories.User;

public interface IUserUpdateOnlyRepository
{
    void Update(Entities.User userRequest, Entities.User userCached);
    void UpdateEmails(Entities.User user);
    void UpdateCompanies(Entities.User user);
    void UpdatePhones(Entities.User user);
    void UpdateRoles(Entities.User user);
    void ReplaceRoles(Entities.User user, IEnumerable<long> roleIds);
    Task ReplaceCompanyJobAsync(long userId, long companyId, long jobId, CancellationToken ct = default);
    /// <summary>
    /// Both Bump calls are awaited and return an int; one selects users by menu and the other by
    /// company.
    /// </summary>
    Task<int> BumpContextVersionForMenuAsync(long menuId, int contextVersion, CancellationToken ct = default);
    Task<int> BumpContextVersionForCompanyAsync(long companyId, int contextVersion, CancellationToken ct = default);
}
