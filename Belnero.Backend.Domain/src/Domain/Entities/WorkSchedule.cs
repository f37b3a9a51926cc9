/*
 * Defines a company work schedule with type, weekly and daily hours, tolerance and optional fixed
 * times.
 */
namespace Belnero.Backend.Domain.Entities;
/// <summary>
/// Defaults are 44 weekly hours, 480 daily minutes (8 hours) and 10 minutes of tolerance. Start,
/// break and end times are nullable.
/// </summary>
public sealed class WorkSchedule : BaseEntity{public long CompanyId{get;set;}public Company Company{get;set;}=null!;public string Name{get;set;}=string.Empty;public string ScheduleType{get;set;}="Fixed";public decimal WeeklyHours{get;set;}=44;public int DailyMinutes{get;set;}=480;public int ToleranceMinutes{get;set;}=10;public TimeSpan? StartTime{get;set;}public TimeSpan? BreakStartTime{get;set;}public TimeSpan? BreakEndTime{get;set;}public TimeSpan? EndTime{get;set;}public string Notes{get;set;}=null!;}
