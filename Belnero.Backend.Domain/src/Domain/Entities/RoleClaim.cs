/*
 * Join row linking one role to one claim by id, with both navigations.
 */
namespace Belnero.Backend.Domain.Entities;

public class RoleClaim
{
    public long RoleId { get; set; }
    public Role Role { get; set; } = null!;

    public long ClaimId { get; set; }
    public Claim Claim { get; set; } = null!;
}
