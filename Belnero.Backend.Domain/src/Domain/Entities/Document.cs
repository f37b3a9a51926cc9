/*
 * An identity document by type and number with an optional issuer, issue date and birth date;
 * State and Country default to empty.
 */
namespace Belnero.Backend.Domain.Entities;

public class Document : BaseEntity
{
    public string Type { get; set; } = string.Empty;
    public string Number { get; set; } = string.Empty;
    public string? Issuer { get; set; }
    public DateTime? IssueDate { get; set; }
    public DateTime? BirthDate { get; set; }
    public string State { get; set; } = string.Empty;
    public string Country { get; set; } = string.Empty;
}
