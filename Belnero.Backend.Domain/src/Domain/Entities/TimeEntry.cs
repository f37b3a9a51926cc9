/*
 * Records one user's workday in a company: up to four punches, stored minute totals for regular,
 * overtime, delay and absence time, an approval trail and a payroll-export mark.
 */
namespace Belnero.Backend.Domain.Entities;
/// <summary>
/// Punches are nullable, so a partly punched day can be stored. Status starts at Pending, Source at
/// Manual and PayrollExported at false.
/// </summary>
public sealed class TimeEntry : BaseEntity{public long CompanyId{get;set;}public Company Company{get;set;}=null!;public long UserId{get;set;}public User User{get;set;}=null!;public long? WorkScheduleId{get;set;}public WorkSchedule WorkSchedule{get;set;}=null!;public DateTime EntryDate{get;set;}public DateTime? ClockIn{get;set;}public DateTime? BreakOut{get;set;}public DateTime? BreakIn{get;set;}public DateTime? ClockOut{get;set;}public string Source{get;set;}="Manual";public int RegularMinutes{get;set;}public int OvertimeMinutes{get;set;}public int DelayMinutes{get;set;}public int AbsenceMinutes{get;set;}public string Status{get;set;}="Pending";public string Notes{get;set;}=null!;public long? ApprovedByUserId{get;set;}public User ApprovedByUser{get;set;}=null!;public DateTime? ApprovedAt{get;set;}public string ApprovalComment{get;set;}=null!;public bool PayrollExported{get;set;}public DateTime? PayrollExportedAt{get;set;}}
