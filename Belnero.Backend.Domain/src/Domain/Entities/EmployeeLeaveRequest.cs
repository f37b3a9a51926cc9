/*
 * A leave request of one user between StartDate and EndDate that starts as Pending with the review
 * fields null.
 */
namespace Belnero.Backend.Domain.Entities;

public class EmployeeLeaveRequest : BaseEntity
{
    public long CompanyId { get; set; }
    public long UserId { get; set; }
    public User User { get; set; } = null!;
    public string LeaveType { get; set; } = string.Empty;
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>
    /// Decimal, so part days fit; the value is stored, not computed from the dates.
    /// </summary>
    public decimal BusinessDays { get; set; }
    public string Status { get; set; } = "Pending";
    public string? Reason { get; set; }
    public string? Notes { get; set; }
    public long? ReviewedByUserId { get; set; }
    public User? ReviewedByUser { get; set; }
    public DateTime? ReviewedAt { get; set; }
    public string? ReviewComment { get; set; }
}
