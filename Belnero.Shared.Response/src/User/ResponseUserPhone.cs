/*
 * Links a user id to a phone id, with an optional nested phone and a type string.
 */
namespace Belnero.Shared.Response.User;

public class ResponseUserPhone
{
    public long UserId { get; set; }
    public long PhoneId { get; set; }
    public ResponsePhone? Phone { get; set; }
    public string PhoneType { get; set; } = string.Empty;
}
