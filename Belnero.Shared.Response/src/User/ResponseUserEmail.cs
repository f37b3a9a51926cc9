/*
 * Links a user id to an email id, with an optional nested email and a type string.
 */
namespace Belnero.Shared.Response.User;

public class ResponseUserEmail
{
    public long UserId { get; set; }
    public long EmailId { get; set; }
    public ResponseEmail? Email { get; set; }
    public string EmailType { get; set; } = string.Empty;
}
