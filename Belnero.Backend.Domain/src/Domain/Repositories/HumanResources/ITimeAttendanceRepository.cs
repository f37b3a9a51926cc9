/*
 * Declares company-scoped persistence for time and attendance: work schedules, their assignments
 * to employees, time entries, adjustment requests and time-bank transactions. Each of the five
 * kinds has a list by company, a get by id and company, an async add and a synchronous update.
 * There is no delete member, so through this interface records can only be added or changed.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.HumanResources;

public interface ITimeAttendanceRepository
{
    Task<IList<WorkSchedule>> ListSchedulesAsync(long companyId, CancellationToken ct = default);
    Task<WorkSchedule> GetScheduleAsync(long id, long companyId, CancellationToken ct = default);
    Task AddScheduleAsync(WorkSchedule schedule, CancellationToken ct = default);
    void UpdateSchedule(WorkSchedule schedule);

    Task<IList<EmployeeWorkSchedule>> ListEmployeeSchedulesAsync(long companyId, CancellationToken ct = default);
    Task<EmployeeWorkSchedule> GetEmployeeScheduleAsync(long id, long companyId, CancellationToken ct = default);
    /// <summary>
    /// EmployeeWorkSchedule has its own id and its own add and update members, separate from those
    /// of WorkSchedule.
    /// </summary>
    Task AddEmployeeScheduleAsync(EmployeeWorkSchedule assignment, CancellationToken ct = default);
    void UpdateEmployeeSchedule(EmployeeWorkSchedule assignment);

    /// <summary>
    /// Takes only a company id, with no date or employee parameter, so any narrowing beyond the
    /// company is up to the caller.
    /// </summary>
    Task<IList<TimeEntry>> ListEntriesAsync(long companyId, CancellationToken ct = default);
    Task<TimeEntry> GetEntryAsync(long id, long companyId, CancellationToken ct = default);
    Task AddEntryAsync(TimeEntry entry, CancellationToken ct = default);
    void UpdateEntry(TimeEntry entry);

    Task<IList<TimeAdjustmentRequest>> ListAdjustmentsAsync(long companyId, CancellationToken ct = default);
    Task<TimeAdjustmentRequest> GetAdjustmentAsync(long id, long companyId, CancellationToken ct = default);
    Task AddAdjustmentAsync(TimeAdjustmentRequest adjustment, CancellationToken ct = default);
    void UpdateAdjustment(TimeAdjustmentRequest adjustment);

    Task<IList<TimeBankTransaction>> ListBankTransactionsAsync(long companyId, CancellationToken ct = default);
    Task<TimeBankTransaction> GetBankTransactionAsync(long id, long companyId, CancellationToken ct = default);
    Task AddBankTransactionAsync(TimeBankTransaction transaction, CancellationToken ct = default);
    void UpdateBankTransaction(TimeBankTransaction transaction);
}
