namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Grants one menu to a role; User.Menus and User.GrantedMenus read these grants.
/// </summary>
public class RoleMenuPermission
{
    public long RoleId { get; set; }
    public Role Role { get; set; } = null!;

    public long MenuId { get; set; }
    public Menu Menu { get; set; } = null!;
}
