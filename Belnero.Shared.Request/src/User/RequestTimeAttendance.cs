namespace Belnero.Shared.Request.User;

public sealed class RequestWorkSchedule
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? ScheduleType { get; set; }
    public decimal WeeklyHours { get; set; } = 44;
    public int DailyMinutes { get; set; } = 480;
    public int ToleranceMinutes { get; set; } = 10;
    public TimeSpan? StartTime { get; set; }
    public TimeSpan? BreakStartTime { get; set; }
    public TimeSpan? BreakEndTime { get; set; }
    public TimeSpan? EndTime { get; set; }
    public string? Notes { get; set; }
}

public sealed class RequestEmployeeWorkSchedule
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public long WorkScheduleId { get; set; }
    public DateTime EffectiveFrom { get; set; }
    public DateTime? EffectiveTo { get; set; }
}

public sealed class RequestTimeEntry
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public long? WorkScheduleId { get; set; }
    public DateTime EntryDate { get; set; }
    public DateTime? ClockIn { get; set; }
    public DateTime? BreakOut { get; set; }
    public DateTime? BreakIn { get; set; }
    public DateTime? ClockOut { get; set; }
    public string Source { get; set; } = "Manual";
    public string Status { get; set; } = "Pending";
    public int RegularMinutes { get; set; }
    public int OvertimeMinutes { get; set; }
    public int DelayMinutes { get; set; }
    public int AbsenceMinutes { get; set; }
    public string? Notes { get; set; }
    public string? ApprovalComment { get; set; }
    public bool PayrollExported { get; set; }
}

public sealed class RequestTimeAdjustment
{
    public long Id { get; set; }
    public long TimeEntryId { get; set; }
    public DateTime? RequestedClockIn { get; set; }
    public DateTime? RequestedBreakOut { get; set; }
    public DateTime? RequestedBreakIn { get; set; }
    public DateTime? RequestedClockOut { get; set; }
    public string Reason { get; set; } = string.Empty;
    public string Status { get; set; } = "Pending";
    public string? ReviewComment { get; set; }
}

public sealed class RequestTimeBankTransaction
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public long? TimeEntryId { get; set; }
    public DateTime ReferenceDate { get; set; }
    public string TransactionType { get; set; } = "Credit";
    public int Minutes { get; set; }
    public string Reason { get; set; } = string.Empty;
    public string Status { get; set; } = "Approved";
}
