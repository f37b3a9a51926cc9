/*
 * Records one time-bank movement of minutes for a user on a reference date, optionally tied to a
 * time entry.
 */
namespace Belnero.Backend.Domain.Entities;
/// <summary>
/// Type defaults to Credit and status to Approved on a new instance.
/// </summary>
public sealed class TimeBankTransaction : BaseEntity{public long CompanyId{get;set;}public Company Company{get;set;}=null!;public long UserId{get;set;}public User User{get;set;}=null!;public long? TimeEntryId{get;set;}public TimeEntry TimeEntry{get;set;}=null!;public DateTime ReferenceDate{get;set;}public int Minutes{get;set;}public string TransactionType{get;set;}="Credit";public string Reason{get;set;}=string.Empty;public string Status{get;set;}="Approved";}
