/*
 * Declares a cache of string values keyed by user id and int version, with optional expiry, plus
 * company user queries and a batch read.
 */
using Belnero.Shared.Response.User;

public interface IUserContextCache
{
    Task<string?> GetAsync(long userId, int version);
    /// <summary>
    /// companyId is optional here and in DeleteAsync, but Get, Exists and Refresh take no company
    /// id.
    /// </summary>
    Task SetAsync(long userId, int version, string value, TimeSpan? expiry = null, long? companyId = null);
    Task DeleteAsync(long userId, int version, long? companyId = null);
    Task<bool> ExistsAsync(long userId, int version);
    Task RefreshAsync(long userId, int version, TimeSpan? expiry = null);


    Task<IReadOnlyList<ResponseUser>> GetUsersByCompanyAsync(long? companyId);
    Task<IReadOnlyList<long>> GetUsersByCompanyPagedAsync(long companyId, int page, int pageSize);
    Task<IReadOnlyList<string>> GetUserContextsAsync(IEnumerable<(long UserId, int Version)> users);
}
