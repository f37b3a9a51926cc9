/*
 * Reads and stages writes for time and attendance data: work schedules, employee schedule
 * assignments, time entries, adjustment requests and time bank transactions, all on the injected
 * PartnerWordDbContext. Every query filters by CompanyId and Active, so rows of another company,
 * or deactivated rows, act as missing. List methods return untracked snapshots; Get methods return
 * tracked entities that can be edited and saved. Assignments, entries and bank transactions load
 * their User in both lists and lookups, while schedules and adjustments load no navigation. Add
 * and Update only stage changes until SaveChangesAsync runs on the same context.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class TimeAttendanceRepository(PartnerWordDbContext dbContext) : ITimeAttendanceRepository
{
    /// <summary>
    /// Schedules are sorted by Name. Schedules with equal names have no defined relative order.
    /// </summary>
    public async Task<IList<WorkSchedule>> ListSchedulesAsync(long companyId, CancellationToken ct = default)
        => await dbContext.Set<WorkSchedule>().AsNoTracking()
            .Where(item => item.CompanyId == companyId && item.Active).OrderBy(item => item.Name).ToListAsync(ct);

    public async Task<WorkSchedule?> GetScheduleAsync(long id, long companyId, CancellationToken ct = default)
        => await dbContext.Set<WorkSchedule>()
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);

    public async Task AddScheduleAsync(WorkSchedule schedule, CancellationToken ct = default)
        => await dbContext.Set<WorkSchedule>().AddAsync(schedule, ct);

    /// <summary>
    /// Update marks every property modified, so a detached schedule overwrites all mapped columns
    /// on save.
    /// </summary>
    public void UpdateSchedule(WorkSchedule schedule) => dbContext.Set<WorkSchedule>().Update(schedule);

    /// <summary>
    /// Each untracked assignment carries its User, and the newest EffectiveFrom comes first. The
    /// filter checks the assignment's Active flag, not the user's.
    /// </summary>
    public async Task<IList<EmployeeWorkSchedule>> ListEmployeeSchedulesAsync(long companyId, CancellationToken ct = default)
        => await dbContext.Set<EmployeeWorkSchedule>().AsNoTracking().Include(item => item.User)
            .Where(item => item.CompanyId == companyId && item.Active).OrderByDescending(item => item.EffectiveFrom).ToListAsync(ct);

    /// <summary>
    /// This is a tracking query, so the included User is tracked as well, and changes made to it
    /// are saved along with the assignment.
    /// </summary>
    public async Task<EmployeeWorkSchedule?> GetEmployeeScheduleAsync(long id, long companyId, CancellationToken ct = default)
        => await dbContext.Set<EmployeeWorkSchedule>().Include(item => item.User)
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);

    public async Task AddEmployeeScheduleAsync(EmployeeWorkSchedule assignment, CancellationToken ct = default)
        => await dbContext.Set<EmployeeWorkSchedule>().AddAsync(assignment, ct);

    public void UpdateEmployeeSchedule(EmployeeWorkSchedule assignment) => dbContext.Set<EmployeeWorkSchedule>().Update(assignment);

    /// <summary>
    /// Entries are sorted by newest EntryDate and each carries its User; as with assignments, only
    /// the entry's own company and Active flag are checked.
    /// </summary>
    public async Task<IList<TimeEntry>> ListEntriesAsync(long companyId, CancellationToken ct = default)
        => await dbContext.Set<TimeEntry>().AsNoTracking().Include(item => item.User)
            .Where(item => item.CompanyId == companyId && item.Active).OrderByDescending(item => item.EntryDate).ToListAsync(ct);

    public async Task<TimeEntry?> GetEntryAsync(long id, long companyId, CancellationToken ct = default)
        => await dbContext.Set<TimeEntry>().Include(item => item.User)
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);

    public async Task AddEntryAsync(TimeEntry entry, CancellationToken ct = default)
        => await dbContext.Set<TimeEntry>().AddAsync(entry, ct);

    public void UpdateEntry(TimeEntry entry) => dbContext.Set<TimeEntry>().Update(entry);

    /// <summary>
    /// Adjustments include no navigation, unlike entries, so any user data for them needs a
    /// separate lookup.
    /// </summary>
    public async Task<IList<TimeAdjustmentRequest>> ListAdjustmentsAsync(long companyId, CancellationToken ct = default)
        => await dbContext.Set<TimeAdjustmentRequest>().AsNoTracking()
            .Where(item => item.CompanyId == companyId && item.Active).OrderByDescending(item => item.Id).ToListAsync(ct);

    public async Task<TimeAdjustmentRequest?> GetAdjustmentAsync(long id, long companyId, CancellationToken ct = default)
        => await dbContext.Set<TimeAdjustmentRequest>()
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);

    public async Task AddAdjustmentAsync(TimeAdjustmentRequest adjustment, CancellationToken ct = default)
        => await dbContext.Set<TimeAdjustmentRequest>().AddAsync(adjustment, ct);

    public void UpdateAdjustment(TimeAdjustmentRequest adjustment) => dbContext.Set<TimeAdjustmentRequest>().Update(adjustment);

    /// <summary>
    /// Transactions are sorted by newest ReferenceDate, and each is loaded with its User.
    /// </summary>
    public async Task<IList<TimeBankTransaction>> ListBankTransactionsAsync(long companyId, CancellationToken ct = default)
        => await dbContext.Set<TimeBankTransaction>().AsNoTracking().Include(item => item.User)
            .Where(item => item.CompanyId == companyId && item.Active).OrderByDescending(item => item.ReferenceDate).ToListAsync(ct);

    /// <summary>
    /// Tracked together with its User, like the other Get methods here that include User.
    /// </summary>
    public async Task<TimeBankTransaction?> GetBankTransactionAsync(long id, long companyId, CancellationToken ct = default)
        => await dbContext.Set<TimeBankTransaction>().Include(item => item.User)
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);

    public async Task AddBankTransactionAsync(TimeBankTransaction transaction, CancellationToken ct = default)
        => await dbContext.Set<TimeBankTransaction>().AddAsync(transaction, ct);

    public void UpdateBankTransaction(TimeBankTransaction transaction) => dbContext.Set<TimeBankTransaction>().Update(transaction);
}
