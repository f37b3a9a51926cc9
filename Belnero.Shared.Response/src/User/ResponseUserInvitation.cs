/*
 * Invitation summary made of a name, an email and an IsValid flag.
 */
namespace Belnero.Shared.Response.User;

public class ResponseUserInvitation
{
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public bool IsValid { get; set; }
}
