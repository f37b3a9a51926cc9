/*
 * A document tied to one employee in a company, with file metadata, validity dates, a required
 * flag and a review record.
 */
namespace Belnero.Backend.Domain.Entities;

public class EmployeeDocument : BaseEntity
{
    public long CompanyId { get; set; }
    public long UserId { get; set; }
    public User User { get; set; } = null!;
    public string Category { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string? FileName { get; set; }
    public string? StorageKey { get; set; }
    public string? ContentType { get; set; }
    public long? FileSize { get; set; }
    public string Status { get; set; } = "Pending";
    public DateTime? IssueDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public bool IsRequired { get; set; }
    public string? Notes { get; set; }
    /// <summary>
    /// Reviewer, review time and comment stay null until a review is recorded; User and
    /// ReviewedByUser both point at users.
    /// </summary>
    public long? ReviewedByUserId { get; set; }
    public User? ReviewedByUser { get; set; }
    public DateTime? ReviewedAt { get; set; }
    public string? ReviewComment { get; set; }
}
