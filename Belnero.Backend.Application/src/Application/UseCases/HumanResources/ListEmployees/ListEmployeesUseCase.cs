/*
 * Hands the page parameters and the resolved company id to the repository, then maps each returned
 * user with the generated employee mapping.
 */
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;

/// <summary>
/// Lists one page of the users linked to the current company.
/// </summary>
public sealed class ListEmployeesUseCase(ILoggedUser loggedUser, IUserReadOnlyRepository userRepository)
    : UseCaseBase<PageParams, IList<ResponseEmployee>>, IListEmployeesUseCase
{
    protected override async Task<IList<ResponseEmployee>> ExecuteCore(PageParams request)
    {
        // Paging is applied by the repository query, so only the requested page is mapped.
        var users = await userRepository.ListByCompanyAsync(await CurrentCompany(loggedUser), request);
        return users.Select(user => user.MapToResponseEmployee()).ToList();
    }

    /// <summary>
    /// Company resolution used by the other HR use cases here. It delegates unchanged to the
    /// workshop board helper, so both modules resolve the company the same way.
    /// </summary>
    internal static Task<long> CurrentCompany(ILoggedUser loggedUser) => Workshop.ListWorkshopBoardUseCase.CurrentCompany(loggedUser);
}
