namespace Belnero.Shared.Request.User;

public sealed class RequestEmployeeLeave
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public string LeaveType { get; set; } = string.Empty;
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>
    /// BusinessDays is a decimal the client sends, and nothing here derives it from the two dates.
    /// </summary>
    public decimal BusinessDays { get; set; }
    public string Status { get; set; } = "Pending";
    public string? Reason { get; set; }
    public string? Notes { get; set; }
    public string? ReviewComment { get; set; }
}
