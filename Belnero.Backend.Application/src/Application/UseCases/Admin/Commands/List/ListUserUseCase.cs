/*
 * Lists users according to the caller's scope. Administrators get every user for the requested
 * page, while other callers get only users of their current company. A caller with no current
 * company passes 0 as the company id. Each entity goes through the generated mapping, not the full
 * context builder.
 */
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.Admin.Commands.List;

public sealed class ListUserUseCase(IUserReadOnlyRepository userReadOnlyRepository, ILoggedUser loggedUser)
    : UseCaseBase<PageParams, IList<ResponseUser>>, IListUserUseCase
{
    protected override async Task<IList<ResponseUser>> ExecuteCore(PageParams request)
    {
        var caller = await loggedUser.User();
        var users = AdminUserAccess.IsAdministrator(caller)
            ? await userReadOnlyRepository.ListAsync(request)
            : await userReadOnlyRepository.ListByCompanyAsync(caller.CurrentCompanyId ?? 0, request);

        return users.Select(user => user.MapToResponseUser()).ToList();
    }
}
