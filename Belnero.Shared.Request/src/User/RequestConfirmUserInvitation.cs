/*
 * Invitation confirmation payload carrying the token, a password and its confirmation.
 */
namespace Belnero.Shared.Request.User;

public class RequestConfirmUserInvitation
{
    public string Token { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string ConfirmPassword { get; set; } = string.Empty;
}
