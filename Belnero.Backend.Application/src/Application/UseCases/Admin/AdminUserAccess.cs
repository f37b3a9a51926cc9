/*
 * Access rules shared by the admin user use cases: who counts as an administrator and which users
 * a caller may manage.
 */
namespace Belnero.Backend.Application.UseCases.Admin;

internal static class AdminUserAccess
{
    /// <summary>
    /// A null Roles list or null role counts as no match, and the name comparison is exact and
    /// case-sensitive.
    /// </summary>
    public static bool IsAdministrator(Domain.Entities.User user) =>
        user.Roles?.Any(role => role?.Name == "Administrator") == true;

    /// <summary>
    /// Administrators may manage anyone; other callers only users linked to the caller's current
    /// company.
    /// </summary>
    public static bool CanManage(Domain.Entities.User caller, Domain.Entities.User target) =>
        IsAdministrator(caller) || target.UserCompanies.Any(link => link.CompanyId == caller.CurrentCompanyId);
}
