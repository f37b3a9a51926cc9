namespace Belnero.Shared.Response.Document;

public class ResponseDocument
{
    public long Id { get; set; }
    public string Type { get; set; } = string.Empty;
    public string Number { get; set; } = string.Empty;
    public string? Issuer { get; set; }
    public DateTime? IssueDate { get; set; }
    public DateTime? BirthDate { get; set; }
    public string Country { get; set; } = string.Empty;
    public string State { get; set; } = string.Empty;
}
