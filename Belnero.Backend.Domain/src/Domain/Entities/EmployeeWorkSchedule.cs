/*
 * Assigns a work schedule to a user from EffectiveFrom on; a null EffectiveTo leaves the
 * assignment open-ended.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class EmployeeWorkSchedule : BaseEntity
{
    public long CompanyId { get; set; }
    public long UserId { get; set; }
    public User User { get; set; } = null!;
    public long WorkScheduleId { get; set; }
    public WorkSchedule WorkSchedule { get; set; } = null!;
    public DateTime EffectiveFrom { get; set; }
    public DateTime? EffectiveTo { get; set; }
}
