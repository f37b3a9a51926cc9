/*
 * Pairs a message with a user object that is created non-null by default.
 */
namespace Belnero.Shared.Response.User;

public class ResponseUpdateUser
{
    public string Message { get; set; } = string.Empty;
    public ResponseUser User { get; set; } = new();
}
