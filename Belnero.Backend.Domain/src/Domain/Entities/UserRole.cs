/*
 * Join row linking one user to one role; User.Roles reads it.
 */
namespace Belnero.Backend.Domain.Entities
{
    public class UserRole
    {
        public long UserId { get; set; }
        public User User { get; set; } = null!;

        public long RoleId { get; set; }
        public Role Role { get; set; } = null!;
    }
}
