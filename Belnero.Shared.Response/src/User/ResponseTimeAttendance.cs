/*
 * Shapes the time-attendance view as a board of five flat lists linked by ids. Employee schedules
 * tie a user identifier to a work schedule over a date range. Entries record one day's punches
 * with an optional schedule id. Adjustments point to an entry through TimeEntryId, and bank
 * transactions point to a user and, optionally, to an entry. Users are linked by the Guid
 * UserIdentifier, not by a numeric id.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponseTimeAttendanceBoard
{
    public List<ResponseWorkSchedule> Schedules { get; set; } = [];
    public List<ResponseEmployeeWorkSchedule> EmployeeSchedules { get; set; } = [];
    public List<ResponseTimeEntry> Entries { get; set; } = [];
    public List<ResponseTimeAdjustment> Adjustments { get; set; } = [];
    public List<ResponseTimeBankTransaction> BankTransactions { get; set; } = [];
}

public sealed class ResponseWorkSchedule
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string ScheduleType { get; set; } = string.Empty;
    public decimal WeeklyHours { get; set; }
    /// <summary>
    /// WeeklyHours is a decimal, while DailyMinutes and ToleranceMinutes are integer minutes; the
    /// class derives none of them from another.
    /// </summary>
    public int DailyMinutes { get; set; }
    public int ToleranceMinutes { get; set; }
    /// <summary>
    /// StartTime through EndTime are nullable time-of-day values, so a schedule may leave any of
    /// them unset.
    /// </summary>
    public TimeSpan? StartTime { get; set; }
    public TimeSpan? BreakStartTime { get; set; }
    public TimeSpan? BreakEndTime { get; set; }
    public TimeSpan? EndTime { get; set; }
    public string? Notes { get; set; }
}

public sealed class ResponseEmployeeWorkSchedule
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public long WorkScheduleId { get; set; }
    public DateTime EffectiveFrom { get; set; }
    /// <summary>
    /// A null EffectiveTo means the assignment carries no end date.
    /// </summary>
    public DateTime? EffectiveTo { get; set; }
}

public sealed class ResponseTimeEntry
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public long? WorkScheduleId { get; set; }
    public DateTime EntryDate { get; set; }
    public DateTime? ClockIn { get; set; }
    public DateTime? BreakOut { get; set; }
    public DateTime? BreakIn { get; set; }
    public DateTime? ClockOut { get; set; }
    public string Source { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    /// <summary>
    /// The four minute counters are stored integers; this class does not compute them from the
    /// punch times above.
    /// </summary>
    public int RegularMinutes { get; set; }
    public int OvertimeMinutes { get; set; }
    public int DelayMinutes { get; set; }
    public int AbsenceMinutes { get; set; }
    public string? Notes { get; set; }
    public DateTime? ApprovedAt { get; set; }
    public string? ApprovalComment { get; set; }
    public bool PayrollExported { get; set; }
}

public sealed class ResponseTimeAdjustment
{
    public long Id { get; set; }
    public long TimeEntryId { get; set; }
    /// <summary>
    /// Each requested punch is nullable and independent of the others.
    /// </summary>
    public DateTime? RequestedClockIn { get; set; }
    public DateTime? RequestedBreakOut { get; set; }
    public DateTime? RequestedBreakIn { get; set; }
    public DateTime? RequestedClockOut { get; set; }
    public string Reason { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public DateTime? ReviewedAt { get; set; }
    public string? ReviewComment { get; set; }
}

public sealed class ResponseTimeBankTransaction
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public long? TimeEntryId { get; set; }
    public DateTime ReferenceDate { get; set; }
    public int Minutes { get; set; }
    public string TransactionType { get; set; } = string.Empty;
    public string Reason { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
}
