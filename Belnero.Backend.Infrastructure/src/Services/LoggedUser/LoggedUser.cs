/*
 * Resolves the current request's user into a database entity. The user id comes from the
 * NameIdentifier claim, falling back to "sub", and must parse as a Guid. The entity is then loaded
 * with its roles. A missing context, a missing or malformed claim, or no matching active user all
 * end in the same 401 HttpException.
 */
using System.Security.Claims;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Infrastructure.DataAcess;
using Belnero.Shared.Exceptions.Helpers;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.Services.LoggedUser;

public sealed class LoggedUser(PartnerWordDbContext dbContext, IHttpContextAccessor httpContextAccessor) : ILoggedUser
{
    public async Task<User> User()
    {
        var principal = httpContextAccessor.HttpContext?.User;
        var identifier = principal?.FindFirstValue(ClaimTypes.NameIdentifier) ?? principal?.FindFirstValue("sub");
        if (!Guid.TryParse(identifier, out var userIdentifier))
            throw HttpError.Unauthorized("Usuário não autenticado.");

        return await dbContext.Set<User>()
            .Include(user => user.UserRoles)
                .ThenInclude(userRole => userRole.Role)
            .FirstOrDefaultAsync(user => user.UserIdentifier == userIdentifier && user.Active)
            ?? throw HttpError.Unauthorized("Usuário não autenticado.");
    }
}
