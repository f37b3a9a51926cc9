/*
 * Flat leave request record that repeats the employee's identity beside the dates, day count,
 * status and reviewer fields.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponseEmployeeLeave
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public Guid UserIdentifier { get; set; }
    public string EmployeeName { get; set; } = string.Empty;
    public string EmployeeEmail { get; set; } = string.Empty;
    public string LeaveType { get; set; } = string.Empty;
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>
    /// BusinessDays is a stored decimal and is not derived here from StartDate and EndDate.
    /// Fractional counts fit, and the value is whatever the producer set.
    /// </summary>
    public decimal BusinessDays { get; set; }
    public string Status { get; set; } = string.Empty;
    public string? Reason { get; set; }
    public string? Notes { get; set; }
    public long? ReviewedByUserId { get; set; }
    public DateTime? ReviewedAt { get; set; }
    public string? ReviewComment { get; set; }
    public DateTimeOffset RegisterDate { get; set; }
    public bool Active { get; set; }
}
