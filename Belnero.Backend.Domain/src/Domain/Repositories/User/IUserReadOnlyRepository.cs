/*
 * Read-side queries over users for login, external sign-in, invitations, employee edits and
 * listings. It also builds the ResponseUser context, the type the token generator takes.
 */
using Belnero.Shared.Response.User;
using Belnero.Shared.Request.Shared;

namespace Belnero.Backend.Domain.Repositories.User;

public interface IUserReadOnlyRepository
{
    Task<bool> ExistUserByEmailAsync(string email);
    Task<Entities.User> GetUserByEmailAsync(string email);
    Task<Entities.User?> GetUserByGoogleSubjectAsync(string googleSubject, CancellationToken ct = default);
    Task<Entities.User?> GetUserByEmailForExternalAuthAsync(string email, CancellationToken ct = default);
    Task<Entities.User?> GetUserForUpdateByIdentifierAsync(Guid userIdentifier, CancellationToken ct = default);
    /// <summary>
    /// Unlike GetUserForUpdateByIdentifierAsync, this lookup also takes a company id, which scopes
    /// it to that company.
    /// </summary>
    Task<Entities.User?> GetEmployeeForUpdateByIdentifierAsync(Guid userIdentifier, long companyId, CancellationToken ct = default);
    Task<Entities.User?> GetUserByInvitationTokenHashAsync(string tokenHash, CancellationToken ct = default);
    /// <summary>
    /// Takes the identifier of the user being edited so that user is excluded, letting an edit keep
    /// the user's current email.
    /// </summary>
    Task<bool> ExistAnotherUserByEmailAsync(string email, Guid userIdentifier, CancellationToken ct = default);
    Task<bool> ExistUserByGuidAsync(Guid guid);
    /// <summary>
    /// Receives the raw email and password. The nullable result is the only failure signal this
    /// signature offers.
    /// </summary>
    Task<Entities.User?> ValidateLoginUserAsync(string email, string password);
    Task<IList<Entities.Company>> GetCompaniesByUserIdAsync(long userId);
    Task<Entities.User?> GetContextVersionAsync(Guid id);
    Task<ResponseUser> BuildUserContextAsync(Guid id);
    Task<IList<Entities.User>> ListAsync(PageParams pageParams, CancellationToken ct = default);
    Task<IList<Entities.User>> ListByCompanyAsync(long companyId, PageParams pageParams, CancellationToken ct = default);
}
