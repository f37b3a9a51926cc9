/*
 * Owner summary holding a name, an email and a Guid identifier.
 */
namespace Belnero.Shared.Response.User;

public class ResponseUserOwner
{
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public Guid UserIdentifier { get; set; }
}
