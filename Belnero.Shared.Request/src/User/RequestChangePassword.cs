/*
 * Password change payload holding the current password and the new one.
 */
namespace Belnero.Shared.Request.User;

public class RequestChangePassword
{
    public string Password { get; set; } = string.Empty;
    public string NewPassword { get; set; } = string.Empty;
}
