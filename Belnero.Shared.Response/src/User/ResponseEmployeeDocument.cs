/*
 * Flat employee document record. It repeats the owner's user id, identifier, name and email next
 * to the document, status and reviewer fields.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponseEmployeeDocument
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public Guid UserIdentifier { get; set; }
    public string EmployeeName { get; set; } = string.Empty;
    public string EmployeeEmail { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    /// <summary>
    /// FileName, StorageKey, ContentType and FileSize are all nullable, so a record can exist
    /// without any file details.
    /// </summary>
    public string? FileName { get; set; }
    public string? StorageKey { get; set; }
    public string? ContentType { get; set; }
    public long? FileSize { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime? IssueDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public bool IsRequired { get; set; }
    public string? Notes { get; set; }
    /// <summary>
    /// ReviewedByUserId, ReviewedAt and ReviewComment are nullable and independent of each other;
    /// nothing here ties them to Status.
    /// </summary>
    public long? ReviewedByUserId { get; set; }
    public DateTime? ReviewedAt { get; set; }
    public string? ReviewComment { get; set; }
    public DateTimeOffset RegisterDate { get; set; }
    public bool Active { get; set; }
}
