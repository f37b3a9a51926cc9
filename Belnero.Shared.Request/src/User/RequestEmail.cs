/*
 * Email entry payload with a numeric id and an address defaulting to empty.
 */
namespace Belnero.Shared.Request.User;

public class RequestEmail
{
    public long Id { get; set; }
    public string Address { get; set; } = string.Empty;
}
