/*
 * Identity document payload. Type, number, country and state default to empty; the issuer and both
 * dates are optional.
 */
namespace Belnero.Shared.Request.Document;

public class RequestDocument
{
    public string Type { get; set; } = string.Empty;
    public string Number { get; set; } = string.Empty;
    public string? Issuer { get; set; }
    public string Country { get; set; } = string.Empty;
    public string State { get; set; } = string.Empty;
    public DateTime? IssueDate { get; set; }
    public DateTime? BirthDate { get; set; }
}
