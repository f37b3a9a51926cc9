/*
 * Models an account with login data, optional Google link, invitation token state, status,
 * address, document and a current company. It links to companies, roles, phones, emails, employee
 * records and a manager. Computed NotMapped properties turn the join lists into roles, emails,
 * phones and companies. The menu properties filter granted menus by the modules licensed for the
 * current company.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestUser))]
[MapTo(typeof(ResponseUser))]
public class User : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    /// <summary>
    /// A GUID kept separately from the numeric entity id.
    /// </summary>
    public Guid UserIdentifier { get; set; }

    public string? GoogleSubject { get; set; }
    public string? GooglePictureUrl { get; set; }
    public DateTimeOffset? GoogleLinkedAt { get; set; }
    /// <summary>
    /// A hash of the invitation token is stored; expiry and acceptance times stay null until set.
    /// </summary>
    public string? InvitationTokenHash { get; set; }
    public DateTimeOffset? InvitationExpiresAt { get; set; }
    public DateTimeOffset? InvitationAcceptedAt { get; set; }

    public long IdStatus { get; set; }
    public Status Status { get; set; } = null!;

    public List<UserCompanyJob> UserCompanies { get; set; } = new();

    public long? IdAddress { get; set; }
    public Address Address { get; set; } = null!;

    public long? IdDocument { get; set; }
    public Document Document { get; set; } = null!;

    public List<UserPhone> UserPhones { get; set; } = new();
    public List<UserEmail> UserEmails { get; set; } = new();
    public List<UserRole> UserRoles { get; set; } = new();
    public List<User> Subordinates { get; set; } = new();
    public List<JobAssignment> JobAssignments { get; set; } = new();
    public List<EmployeeProfile> EmployeeProfiles { get; set; } = new();
    public List<EmployeeLeaveRequest> LeaveRequests { get; set; } = new();
    public List<EmployeeDocument> EmployeeDocuments { get; set; } = new();
    public List<EmployeeBenefit> EmployeeBenefits { get; set; } = new();
    public List<EmployeePayrollRecord> PayrollRecords { get; set; } = new();
    /// <summary>
    /// Selects which linked company drives menu licensing.
    /// </summary>
    public long? CurrentCompanyId { get; set; }
    public Company CurrentCompany { get; set; } = null!;

    public long? JobId { get; set; }
    public Job Job { get; set; } = null!;

    public long? ReportsToUserId { get; set; }
    public User ReportsToUser { get; set; } = null!;

    public int ContextVersion { get; set; }

    /// <summary>
    /// Rebuilt from UserRoles on each read; null when UserRoles is null. Role must be loaded on
    /// each join row, or the list holds nulls.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.NotMapped]
    public List<Role> Roles => UserRoles?.Select(ur => ur.Role).ToList();

    /// <summary>
    /// Builds a two-level menu tree. Granted menus are kept if active and licensed, deduplicated by
    /// id, and only roots are kept, sorted by Order then Name. Each root is copied with its
    /// Children filtered to active, granted and licensed menus, deduplicated and sorted the same
    /// way. A child granted without its root is left out. Example: root A is granted with children
    /// B (granted) and C (not granted), so the result is A with only B. Children must already be
    /// loaded on each root, and GrantedMenus is rebuilt for each child checked.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.NotMapped]
    public List<Menu> Menus => Roles?
        .SelectMany(role => role.RoleMenuPermissions)
        .Select(permission => permission.Menu)
        .Where(menu => menu.Active)
        .Where(m => IsMenuLicensed(m.Id))
        .DistinctBy(m => m.Id)
        .Where(m => m.ParentMenuId == null)
        .OrderBy(m => m.Order)
        .ThenBy(m => m.Name)
        .Select(root => new Menu
        {
            Id = root.Id,
            Active = root.Active,
            ContextVersion = root.ContextVersion,
            Name = root.Name,
            Path = root.Path,
            Icon = root.Icon,
            Order = root.Order,
            ParentMenuId = root.ParentMenuId,
            Children = root.Children
                .Where(ch => ch.Active && (GrantedMenus ?? new List<Menu>()).Any(am => am.Id == ch.Id))
                .Where(ch => IsMenuLicensed(ch.Id))
                .DistinctBy(ch => ch.Id)
                .OrderBy(ch => ch.Order).ThenBy(ch => ch.Name)
                .ToList()
        }).ToList();

    /// <summary>
    /// Flat list of every active, licensed menu granted by any role, one entry per id.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.NotMapped]
    public List<Menu> GrantedMenus => Roles?
        .SelectMany(role => role.RoleMenuPermissions)
        .Select(permission => permission.Menu)
        .Where(menu => menu.Active)
        .Where(m => IsMenuLicensed(m.Id))
        .DistinctBy(m => m.Id)
        .ToList();

    /// <summary>
    /// True only when the user's link for CurrentCompanyId has a loaded Company whose
    /// ActiveModuleMenuIds holds the menu.
    /// </summary>
    private bool IsMenuLicensed(long menuId)
    {
        // When CurrentCompanyId is null, no link matches and the method returns false.
        var company = UserCompanies?.FirstOrDefault(x => x.CompanyId == CurrentCompanyId)?.Company;
        // With no matching company, every menu counts as unlicensed, so Menus and GrantedMenus
        // come out empty.
        if (company == null)
            return false;

        return company.ActiveModuleMenuIds.Contains(menuId);
    }

    /// <summary>
    /// Like Roles, these lists are rebuilt on each read and depend on the navigations being loaded.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.NotMapped]
    public List<Email> Emails => UserEmails?.Select(ur => ur.Email).ToList();

    [System.ComponentModel.DataAnnotations.Schema.NotMapped]
    public List<Company> Companies => UserCompanies?.Select(ur => ur.Company).ToList();

    [System.ComponentModel.DataAnnotations.Schema.NotMapped]
    public List<Phone> Phones => UserPhones?.Select(ur => ur.Phone).ToList();
}
