/*
 * Builds the time-attendance board for the logged user's current company. The company id is
 * resolved in ValidateBusinessRules and stored in _companyId. ExecuteCore reads five lists in
 * sequence and maps each element with TimeAttendanceMapper. The static helpers forward to the
 * recruitment board, giving both areas the same company lookup, text normalization and UTC
 * handling.
 */
using Belnero.Backend.Application.UseCases.HumanResources.Recruitment;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

public sealed class ListTimeAttendanceBoardUseCase(ILoggedUser loggedUser, ITimeAttendanceRepository repository)
    : UseCaseBaseWithoutRequest<ResponseTimeAttendanceBoard>, IListTimeAttendanceBoardUseCase
{
    private long _companyId;

    protected override async Task ValidateBusinessRules() => _companyId = await CurrentCompany(loggedUser);

    /// <summary>
    /// ExecuteCore reads _companyId, so it depends on validation having run first. Each list is
    /// fully mapped with ToList before the next query starts.
    /// </summary>
    protected override async Task<ResponseTimeAttendanceBoard> ExecuteCore() => new()
    {
        Schedules = (await repository.ListSchedulesAsync(_companyId)).Select(TimeAttendanceMapper.Map).ToList(),
        EmployeeSchedules = (await repository.ListEmployeeSchedulesAsync(_companyId)).Select(TimeAttendanceMapper.Map).ToList(),
        Entries = (await repository.ListEntriesAsync(_companyId)).Select(TimeAttendanceMapper.Map).ToList(),
        Adjustments = (await repository.ListAdjustmentsAsync(_companyId)).Select(TimeAttendanceMapper.Map).ToList(),
        BankTransactions = (await repository.ListBankTransactionsAsync(_companyId)).Select(TimeAttendanceMapper.Map).ToList()
    };

    /// <summary>
    /// These are forwarders only; the behaviour lives in ListRecruitmentBoardUseCase.
    /// </summary>
    internal static Task<long> CurrentCompany(ILoggedUser loggedUser) => ListRecruitmentBoardUseCase.CurrentCompany(loggedUser);

    internal static string? Normalize(string? value) => ListRecruitmentBoardUseCase.Normalize(value);

    internal static DateTime EnsureUtc(DateTime value) => ListRecruitmentBoardUseCase.EnsureUtc(value);

    internal static DateTime? EnsureUtc(DateTime? value) => ListRecruitmentBoardUseCase.EnsureUtc(value);
}
