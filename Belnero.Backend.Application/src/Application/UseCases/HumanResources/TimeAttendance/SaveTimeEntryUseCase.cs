/*
 * Creates or updates a daily clock entry with its worked, overtime, delay and absence minutes, its
 * status, and its approval and payroll export marks. Validation reads the logged user for the
 * company and approver, loads the employee, and checks the optional schedule, the status and the
 * minute values. For a positive Id it keeps the stored entry and its status before the request
 * overwrites them. ExecuteCore commits the entry, and when the status moves into Approved it
 * writes time bank rows from the entry's minutes and commits again. The fields carry this state
 * from validation into execution, so one instance handles one request.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

public sealed class SaveTimeEntryUseCase(
    ILoggedUser loggedUser,
    ITimeAttendanceRepository repository,
    IUserReadOnlyRepository userRepository,
    IUnityOfWork unityOfWork
) : UseCaseBase<RequestTimeEntry, ResponseTimeEntry>, ISaveTimeEntryUseCase
{
    /// <summary>
    /// Accepted status values. The same strings decide the approval stamp, the payroll flag and the
    /// time bank step in ExecuteCore.
    /// </summary>
    private static readonly string[] Statuses =
    [
        "Pending",
        "Approved",
        "Rejected",
        "Adjusted",
        "PayrollExported",
    ];
    private long _companyId;
    private long _approverId;
    private Domain.Entities.User? _employee;
    private TimeEntry? _existing;
    /// <summary>
    /// Status of the stored entry before this save. It stays null for new entries, so an entry
    /// created already Approved counts as a move into Approved.
    /// </summary>
    private string? _previousStatus;

    protected override async Task ValidateBusinessRules(RequestTimeEntry request)
    {
        var logged = await loggedUser.User();
        _companyId =
            logged.CurrentCompanyId
            ?? throw HttpError.UnprocessableEntity([
                ("CurrentCompanyId", "Usuario sem empresa atual."),
            ]);
        // The logged user becomes the approver that ExecuteCore stamps on approving statuses.
        _approverId = logged.Id;
        var errors = new List<(string Property, string Error)>();
        _employee = await userRepository.GetEmployeeForUpdateByIdentifierAsync(
            request.UserIdentifier,
            _companyId
        );

        if (_employee is null)
            errors.Add(("UserIdentifier", "Colaborador nao encontrado nessa empresa."));

        // A null WorkScheduleId is allowed; a given one must exist in the current company.
        if (
            request.WorkScheduleId is not null
            && await repository.GetScheduleAsync(request.WorkScheduleId.Value, _companyId) is null
        )
            errors.Add(("WorkScheduleId", "Jornada invalida."));

        if (!Statuses.Contains(request.Status))
            errors.Add(("Status", "Status invalido."));

        // A negative value in any of the four fields adds a single shared error. The signs used in
        // the time bank are applied later by AddTimeBankFromEntry.
        if (
            request.RegularMinutes < 0
            || request.OvertimeMinutes < 0
            || request.DelayMinutes < 0
            || request.AbsenceMinutes < 0
        )
            errors.Add(("Minutes", "Minutos nao podem ser negativos."));

        if (request.Id > 0)
        {
            _existing = await repository.GetEntryAsync(request.Id, _companyId);

            // The old status has to be captured here, because ExecuteCore overwrites Status on
            // this same object before the bank check compares against it.
            if (_existing is null)
                errors.Add(("Id", "Registro de ponto nao encontrado."));
            else
                _previousStatus = _existing.Status;
        }

        if (errors.Any())
            throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseTimeEntry> ExecuteCore(RequestTimeEntry request)
    {
        var item =
            _existing
            ?? new TimeEntry { CompanyId = _companyId, UserId = _employee!.Id };

        item.UserId = _employee!.Id;
        item.WorkScheduleId = request.WorkScheduleId;
        item.EntryDate = ListTimeAttendanceBoardUseCase.EnsureUtc(request.EntryDate);
        item.ClockIn = ListTimeAttendanceBoardUseCase.EnsureUtc(request.ClockIn);
        item.BreakOut = ListTimeAttendanceBoardUseCase.EnsureUtc(request.BreakOut);
        item.BreakIn = ListTimeAttendanceBoardUseCase.EnsureUtc(request.BreakIn);
        item.ClockOut = ListTimeAttendanceBoardUseCase.EnsureUtc(request.ClockOut);
        item.Source = request.Source;
        item.Status = request.Status;
        item.RegularMinutes = request.RegularMinutes;
        item.OvertimeMinutes = request.OvertimeMinutes;
        item.DelayMinutes = request.DelayMinutes;
        item.AbsenceMinutes = request.AbsenceMinutes;
        item.Notes = ListTimeAttendanceBoardUseCase.Normalize(request.Notes);
        item.ApprovalComment = ListTimeAttendanceBoardUseCase.Normalize(request.ApprovalComment);
        // Either a true flag or the PayrollExported status marks the entry as exported.
        item.PayrollExported = request.PayrollExported || request.Status == "PayrollExported";
        // While exported, the export time is reset to the current time on every save. It is
        // cleared when the entry is not exported.
        item.PayrollExportedAt = item.PayrollExported ? DateTime.UtcNow : null;

        // The approver is replaced on each save in these statuses, while ApprovedAt keeps its
        // first value. Moving to another status leaves both as they were.
        if (request.Status is "Approved" or "PayrollExported" or "Adjusted")
        {
            item.ApprovedByUserId = _approverId;
            item.ApprovedAt = item.ApprovedAt ?? DateTime.UtcNow;
        }

        if (_existing is null)
            await repository.AddEntryAsync(item);
        else
            repository.UpdateEntry(item);
        // The entry is committed before the bank step, which reads item.Id both for the duplicate
        // check and for the new rows.
        await unityOfWork.CommitAsync();

        // Bank rows are added only when the status changes into Approved, so saving an already
        // approved entry again does not book the same minutes twice. Moving to Adjusted or
        // PayrollExported adds nothing. An entry approved again after Adjusted finds the rows
        // AddTimeBankFromEntry wrote for it (their Reason ends with the entry's number) and books
        // nothing; manual moves linked to the entry do not count.
        if (_previousStatus != "Approved" && request.Status == "Approved"
            && !(await repository.ListBankTransactionsAsync(_companyId)).Any(x => x.TimeEntryId == item.Id && x.Reason?.EndsWith($"do registro de ponto #{item.Id}") == true))
        {
            // If this step or the second commit throws, the entry saved by the first commit stays
            // stored without its bank rows.
            await AddTimeBankFromEntry(item);
            await unityOfWork.CommitAsync();
        }

        // The entry is read back after both commits, so the response shows the stored state.
        return TimeAttendanceMapper.Map(await repository.GetEntryAsync(item.Id, _companyId))!;
    }

    /// <summary>
    /// Books an entry's minutes into the time bank as already approved rows: OvertimeMinutes as a
    /// positive Credit, and DelayMinutes plus AbsenceMinutes as a negative Debit. A row is skipped
    /// when its amount is zero. For example, overtime 45, delay 10 and absence 20 add a Credit of
    /// 45 and a Debit of -30. Both Reasons end with the text ExecuteCore searches for. Rows are
    /// only added here; the caller commits them.
    /// </summary>
    private async Task AddTimeBankFromEntry(TimeEntry entry)
    {
        if (entry.OvertimeMinutes > 0)
        {
            await repository.AddBankTransactionAsync(
                new TimeBankTransaction
                {
                    CompanyId = _companyId,
                    UserId = entry.UserId,
                    TimeEntryId = entry.Id,
                    ReferenceDate = entry.EntryDate,
                    Minutes = entry.OvertimeMinutes,
                    TransactionType = "Credit",
                    Reason = $"Horas extras do registro de ponto #{entry.Id}",
                    Status = "Approved",
                }
            );
        }

        var debit = entry.DelayMinutes + entry.AbsenceMinutes;

        if (debit > 0)
        {
            await repository.AddBankTransactionAsync(
                new TimeBankTransaction
                {
                    CompanyId = _companyId,
                    UserId = entry.UserId,
                    TimeEntryId = entry.Id,
                    ReferenceDate = entry.EntryDate,
                    Minutes = -debit,
                    TransactionType = "Debit",
                    Reason = $"Atrasos/faltas do registro de ponto #{entry.Id}",
                    Status = "Approved",
                }
            );
        }
    }
}
