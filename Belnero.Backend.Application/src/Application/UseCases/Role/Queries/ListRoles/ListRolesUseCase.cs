/*
 * Lists one page of roles and hides privileged ones from users who are not administrators. The
 * page is fetched first. Then the logged-in user's roles decide whether the filter applies, and
 * the remaining roles are mapped to ResponseRole.
 */
using Belnero.Backend.Domain.Repositories.Role;
using Belnero.Backend.GeneratedMappings;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Response.Role;

namespace Belnero.Backend.Application.UseCases.Role.Queries.ListRoles
{
    public class ListRolesUseCase : UseCaseBase<PageParams, IList<ResponseRole>>, IListRolesUseCase
    {
        private readonly IRoleReadOnlyRepository _roleReadOnlyRepository;
        private readonly ILoggedUser _loggedUser;

        public ListRolesUseCase(
            IRoleReadOnlyRepository roleReadOnlyRepository,
            ILoggedUser loggedUser)
        {
            _roleReadOnlyRepository = roleReadOnlyRepository;
            _loggedUser = loggedUser;
        }

        protected override Task ValidateBusinessRules(PageParams request)
        {
            return Task.CompletedTask;
        }

        protected override async Task<IList<ResponseRole>> ExecuteCore(PageParams request)
        {
            var roles = await _roleReadOnlyRepository.ListAsync(request);

            var response = new List<ResponseRole>();

            // Role names compare case-insensitively; a user whose Roles is null counts as not an
            // administrator through the == true check.
            var hasAdmin = (await _loggedUser.User())
                .Roles
                ?.Any(r => string.Equals(r.Name, "Administrator", StringComparison.OrdinalIgnoreCase)) == true;

            var restrictedRoles = new[]
            {
                "Administrator", "SuperUser", "System", "Root", "Owner"
            };

            // Filtering runs after the repository has paged, so a non-administrator's page can
            // hold fewer roles than the page size; names such as "root" or "OWNER" are hidden too.
            var filteredRoles = hasAdmin
                ? roles
                : roles.Where(r =>
                    !restrictedRoles.Any(rr =>
                        string.Equals(
                            r.Name,
                            rr,
                            StringComparison.OrdinalIgnoreCase)));

            foreach (var item in filteredRoles)
            {
                var responseRole = new ResponseRole();
                responseRole.ApplyToRole(item);

                response.Add(responseRole);
            }

            return response;
        }
    }
}
