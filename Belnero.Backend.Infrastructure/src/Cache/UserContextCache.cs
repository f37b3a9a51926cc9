/*
 * Stores per-user context strings in Redis under two keys, one tagged with a version and one
 * without, and keeps a per-company set of user ids as an index. SetAsync writes both keys and the
 * index entry. GetAsync, ExistsAsync, RefreshAsync and the bulk read use only the versioned key,
 * and DeleteAsync removes only that key plus the optional index entry. The company lookups read
 * the unversioned key for each indexed id. All keys share the configured prefix.
 */
using System.Text.Json;
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Response.User;
using Microsoft.Extensions.Options;
using StackExchange.Redis;

namespace Belnero.Backend.Infrastructure.Cache;

public class UserContextCache : IUserContextCache
{
    private readonly IDatabase _db;
    private readonly string _prefix;

    public UserContextCache(
        IConnectionMultiplexer connection,
        IOptions<RedisOptions> options)
    {
        var opt = options.Value;

        _db = connection.GetDatabase(opt.Database);
        // A null prefix becomes empty; with prefix "app:", user 5 and version 2 the versioned key
        // is "app:user:5:context:v2".
        _prefix = opt.KeyPrefix ?? string.Empty;
    }

    // =========================
    // 🔥 KEY BUILDERS
    // =========================

    private RedisKey Key(string rawKey)
        => _prefix + rawKey;

    private RedisKey GetKey(long userId, int version)
        => Key($"user:{userId}:context:v{version}");

    private RedisKey GetUserCacheKey(long userId)
        => Key($"user:{userId}:context");

    private RedisKey GetCompanyIndexKey(long companyId)
        => Key($"company:{companyId}:users");

    // =========================
    // BASIC
    // =========================

    public async Task<string?> GetAsync(long userId, int version)
    {
        var value = await _db.StringGetAsync(GetKey(userId, version));
        return value.HasValue ? value.ToString() : null;
    }

    public async Task SetAsync(
        long userId,
        int version,
        string value,
        TimeSpan? expiry = null,
        long? companyId = null)
    {
        var versionedKey = GetKey(userId, version);
        var currentKey = GetUserCacheKey(userId);

        //  Guardar en ambas llaves
        await _db.StringSetAsync(versionedKey, value);
        // The unversioned copy is what GetUsersByCompanyAsync reads, because the company index
        // holds only ids, not versions.
        await _db.StringSetAsync(currentKey, value);

        // Expiry is applied by separate calls after the writes, so without an expiry both keys
        // persist, and the writes and expiries are not one atomic step.
        if (expiry.HasValue)
        {
            await _db.KeyExpireAsync(versionedKey, expiry);
            await _db.KeyExpireAsync(currentKey, expiry);
        }

        if (companyId.HasValue)
        {
            // Index entries get no expiry, so an id can outlive its context keys;
            // GetUsersByCompanyAsync skips such ids.
            await _db.SetAddAsync(
                GetCompanyIndexKey(companyId.Value),
                userId);
        }
    }

    public async Task DeleteAsync(long userId, int version, long? companyId = null)
    {
        await _db.KeyDeleteAsync(GetKey(userId, version));

        if (companyId.HasValue)
        {
            await _db.SetRemoveAsync(
                GetCompanyIndexKey(companyId.Value),
                userId);
        }
    }

    public async Task<bool> ExistsAsync(long userId, int version)
    {
        return await _db.KeyExistsAsync(GetKey(userId, version));
    }

    public async Task RefreshAsync(long userId, int version, TimeSpan? expiry = null)
    {
        if (expiry.HasValue)
            await _db.KeyExpireAsync(GetKey(userId, version), expiry);
    }

    // =========================
    // COMPANY
    // =========================

    public async Task<IReadOnlyList<ResponseUser>> GetUsersByCompanyAsync(long? companyId)
    {
        if (companyId == null)
            return Array.Empty<ResponseUser>();

        var members = await _db.SetMembersAsync(GetCompanyIndexKey(companyId.Value));

        // Each set member holds a user id and is cast back to long.
        var userIds = members
            .Select(m => (long)m)
            .ToList();

        if (userIds.Count == 0)
            return Array.Empty<ResponseUser>();

        // 🔥 PARALELO
        var tasks = userIds.Select(async id =>
        {
            var json = await _db.StringGetAsync(GetUserCacheKey(id));

            if (json.IsNullOrEmpty)
                return null;

            return JsonSerializer.Deserialize<ResponseUser>(json.ToString());
        });

        var results = await Task.WhenAll(tasks);

        return results.Where(r => r != null).ToList()!;
    }

    public async Task<IReadOnlyList<long>> GetUsersByCompanyPagedAsync(
        long companyId,
        int page,
        int pageSize)
    {
        var members = await _db.SetMembersAsync(GetCompanyIndexKey(companyId));

        // Page is 1-based: page 2 with size 10 skips 10 ids and takes the next 10, in set order,
        // which Redis does not define.
        return members
            .Select(m => (long)m)
            .Skip((page - 1) * pageSize)
            .Take(pageSize)
            .ToList();
    }

    // =========================
    // BULK
    // =========================

    public async Task<IReadOnlyList<string>> GetUserContextsAsync(
        IEnumerable<(long UserId, int Version)> users)
    {
        // All keys go in one multi-key request; results keep input order, with null for each
        // missing key.
        var keys = users
            .Select(u => GetKey(u.UserId, u.Version))
            .ToArray();

        var results = await _db.StringGetAsync(keys);

        return results
            .Select(v => v.HasValue ? v.ToString() : null)
            .ToList()!;
    }
}
