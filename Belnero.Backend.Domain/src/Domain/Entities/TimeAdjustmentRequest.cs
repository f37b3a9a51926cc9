/*
 * Holds an employee's request to change the punches of one time entry. Each requested time is
 * nullable, and the request carries a reason, a status starting at Pending and optional reviewer
 * id, time and comment.
 */
namespace Belnero.Backend.Domain.Entities;
/// <summary>
/// ReviewedByUserId and ReviewedAt are nullable and stay null until set.
/// </summary>
public sealed class TimeAdjustmentRequest : BaseEntity{public long CompanyId{get;set;}public Company Company{get;set;}=null!;public long TimeEntryId{get;set;}public TimeEntry TimeEntry{get;set;}=null!;public long UserId{get;set;}public User User{get;set;}=null!;public DateTime? RequestedClockIn{get;set;}public DateTime? RequestedBreakOut{get;set;}public DateTime? RequestedBreakIn{get;set;}public DateTime? RequestedClockOut{get;set;}public string Reason{get;set;}=string.Empty;public string Status{get;set;}="Pending";public long? ReviewedByUserId{get;set;}public User ReviewedByUser{get;set;}=null!;public DateTime? ReviewedAt{get;set;}public string ReviewComment{get;set;}=null!;}
