/*
 * Contract for resolving the full context of a given user.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.Services.Cache;

public interface IUserContextService
{
    Task<ResponseUser> GetUserContextAsync(ResponseUser user);
}
