namespace Belnero.Shared.Request.User;

public sealed class RequestEmployeeDocument
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public string Category { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string? FileName { get; set; }
    /// <summary>
    /// All file details are nullable, so a request may describe a document with no file. Status
    /// starts as "Pending".
    /// </summary>
    public string? StorageKey { get; set; }
    public string? ContentType { get; set; }
    public long? FileSize { get; set; }
    public string Status { get; set; } = "Pending";
    public DateTime? IssueDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public bool IsRequired { get; set; }
    public string? Notes { get; set; }
    public string? ReviewComment { get; set; }
}
