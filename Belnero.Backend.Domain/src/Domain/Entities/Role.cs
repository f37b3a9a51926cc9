/*
 * Defines a named role with code, display name, category and a system flag. A role collects its
 * claim grants, menu grants, per-company menu links, user assignments and commercial module links.
 * It is mapped from RequestRole and to ResponseRole through the attributes below.
 */
using Belnero.Shared.Request.Role;
using Belnero.Shared.Response.Role;
using System.Collections.Generic;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestRole))]
[MapTo(typeof(ResponseRole))]
public class Role : BaseEntity
{
    /// <summary>
    /// These strings start null despite their non-nullable types.
    /// </summary>
    public string Name { get; set; } = null!;
    public string Code { get; set; } = null!;
    public string DisplayName { get; set; } = null!;
    public string Description { get; set; } = null!;
    public string Category { get; set; } = null!;
    public bool IsSystem { get; set; }

    /// <summary>
    /// Each collection starts empty, so a new Role never has a null collection.
    /// </summary>
    public ICollection<RoleClaim> RoleClaims { get; set; } = new List<RoleClaim>();
    public ICollection<UserMenuRole> UserMenuRoles { get; set; } = new List<UserMenuRole>();
    /// <summary>
    /// User.Menus and User.GrantedMenus read these grants through User.Roles.
    /// </summary>
    public ICollection<RoleMenuPermission> RoleMenuPermissions { get; set; } = new List<RoleMenuPermission>();
    /// <summary>
    /// User.Roles reads this list to find a user's roles.
    /// </summary>
    public List<UserRole> UserRoles { get; set; } = new();
    public ICollection<CommercialModuleRole> CommercialModules { get; set; } = new List<CommercialModuleRole>();
}
