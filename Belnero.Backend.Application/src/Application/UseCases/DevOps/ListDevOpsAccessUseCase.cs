/*
 * Builds the access-administration board for the current company from three separate store
 * queries: repositories, company users and existing access assignments. Each repository response
 * gets the same permission set. Users are mapped with derived initials and sorted role names, and
 * assignments get repository and user names added. The cancellation token is the whole request for
 * this use case. MapAccess is internal, so the save use case shapes its result the same way.
 */
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Application.UseCases.DevOps;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.DevOps;
namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class ListDevOpsAccessUseCase : DevOpsAccessAdministrationUseCase<
    CancellationToken, ResponseDevOpsAccessBoard>, IListDevOpsAccessUseCase
{
    private readonly IDevOpsRepositoryStore _repositories;
    private readonly IDevOpsRepositoryAccessStore _accessStore;

    public ListDevOpsAccessUseCase(
        ILoggedUser loggedUser,
        IDevOpsRepositoryStore repositories,
        IDevOpsRepositoryAccessStore accessStore) : base(loggedUser)
    {
        _repositories = repositories;
        _accessStore = accessStore;
    }

    protected override async Task<ResponseDevOpsAccessBoard> ExecuteCore(CancellationToken request)
    {
        var repositories = await _repositories.ListAsync(CompanyId, request);
        var repositoryResponses = repositories.Select(repository =>
        {
            var response = DevOpsRepositoryMapper.Map(repository);
            // The arguments are constants, so every repository on the board carries an identical
            // permission set.
            response.Permissions = DevOpsUseCaseSupport.Permissions(null, true);
            return response;
        }).ToList();
        var users = await _accessStore.ListCompanyUsersAsync(CompanyId, request);
        var userResponses = users.Select(MapUser).ToList();
        var access = await _accessStore.ListAsync(CompanyId, request);
        var assignments = access.Select(MapAccess).ToList();

        return new ResponseDevOpsAccessBoard
        {
            Repositories = repositoryResponses,
            Users = userResponses,
            Assignments = assignments,
        };
    }

    private static ResponseDevOpsAccessUser MapUser(Domain.Entities.User user) => new()
    {
        Id = user.Id,
        UserIdentifier = user.UserIdentifier,
        Name = user.Name,
        Email = user.Email,
        Initials = Initials(user.Name),
        Active = user.Active,
        Roles = user.Roles?.Select(role => role.DisplayName ?? role.Name).OrderBy(name => name).ToList() ?? [],
    };

    /// <summary>
    /// Takes the first character of at most two space-separated words, upper-cased invariantly. For
    /// example, "alpha beta gamma" gives "AB", while "" or "   " leaves no parts and gives "?".
    /// </summary>
    private static string Initials(string name)
    {
        var parts = name.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (parts.Length == 0)
        {
            return "?";
        }

        return string.Concat(parts.Take(2).Select(part => char.ToUpperInvariant(part[0])));
    }

    internal static ResponseDevOpsRepositoryAccess MapAccess(DevOpsRepositoryAccess access)
    {
        var response = access.MapToResponseDevOpsRepositoryAccess();
        // Navigation properties that are not loaded produce empty strings rather than nulls in the
        // response.
        response.RepositoryName = access.Repository?.FullName ?? string.Empty;
        response.UserName = access.User?.Name ?? string.Empty;
        response.UserEmail = access.User?.Email ?? string.Empty;
        return response;
    }
}
