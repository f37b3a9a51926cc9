/*
 * Pairs a numeric id with an address string that starts out empty.
 */
namespace Belnero.Shared.Response.User;

public class ResponseEmail
{
    public long Id { get; set; }
    public string Address { get; set; } = string.Empty;
}
