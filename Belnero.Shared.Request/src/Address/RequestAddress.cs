/*
 * Address payload. Every field except Complement defaults to an empty string, so an omitted field
 * reads as empty rather than null.
 */
namespace Belnero.Shared.Request.Address;

public class RequestAddress
{
    public string Street { get; set; } = string.Empty;
    public string Number { get; set; } = string.Empty;
    public string? Complement { get; set; }
    public string Neighborhood { get; set; } = string.Empty;
    public string City { get; set; } = string.Empty;
    public string State { get; set; } = string.Empty;
    public string Country { get; set; } = string.Empty;
    public string ZipCode { get; set; } = string.Empty;
}
