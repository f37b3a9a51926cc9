/*
 * Admin user payload. The user starts active with no role ids, and both the Guid and the job are
 * optional.
 */
namespace Belnero.Shared.Request.User;

public class RequestAdminUser
{
    public Guid? UserIdentifier { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public bool Active { get; set; } = true;
    public List<long> RoleIds { get; set; } = [];
    public long? JobId { get; set; }
}
