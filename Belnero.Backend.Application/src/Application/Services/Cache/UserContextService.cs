/*
 * Resolves a user's full context through a Redis-backed cache keyed by the user id and context
 * version. The current version is read first. A cache hit is deserialized from JSON; a miss builds
 * the context from the repository and stores it with the configured TTL and the user's current
 * company. Use cases that change a user increment ContextVersion, which moves later lookups to a
 * new key, so stale entries are never read again.
 */
using System.Text.Json;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Shared.Response.User;
using Microsoft.Extensions.Options;

namespace Belnero.Backend.Application.Services.Cache;

public sealed class UserContextService(
    IUserReadOnlyRepository userReadOnlyRepository,
    IUserContextCache userContextCache,
    IOptions<RedisOptions> redisOptions) : IUserContextService
{
    public async Task<ResponseUser> GetUserContextAsync(ResponseUser user)
    {
        // Only UserIdentifier is taken from the input; the returned context comes from the cache
        // or the repository, not from the passed object.
        var current = await userReadOnlyRepository.GetContextVersionAsync(user.UserIdentifier);

        var cached = await userContextCache.GetAsync(current!.Id, current.ContextVersion);
        if (cached is not null)
            return JsonSerializer.Deserialize<ResponseUser>(cached)!;

        var context = await userReadOnlyRepository.BuildUserContextAsync(user.UserIdentifier);
        await userContextCache.SetAsync(
            current.Id,
            current.ContextVersion,
            JsonSerializer.Serialize(context),
            TimeSpan.FromSeconds(redisOptions.Value.DefaultTtlSeconds),
            context.CurrentCompanyId);

        return context;
    }
}
