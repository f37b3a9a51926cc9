/*
 * Status lookup entry with a code, a name, an optional description and an active flag.
 */
namespace Belnero.Shared.Response.User;

public class ResponseStatus
{
    public long Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public bool Active { get; set; }
}
