/*
 * Creates or updates a request to correct the times of a clock entry, and records its review.
 * Validation takes the company and the reviewer from the logged user and loads the target entry
 * and any stored request into fields. It throws all failed checks together, and ExecuteCore
 * depends on those fields. An Approved status writes the requested times onto the entry and marks
 * it Adjusted, and that entry change is saved by the same CommitAsync as the request.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

public sealed class SaveTimeAdjustmentUseCase(
    ILoggedUser loggedUser,
    ITimeAttendanceRepository repository,
    IUnityOfWork unityOfWork)
    : UseCaseBase<RequestTimeAdjustment, ResponseTimeAdjustment>, ISaveTimeAdjustmentUseCase
{
    /// <summary>
    /// Allowed values for Status; any other string fails validation.
    /// </summary>
    private static readonly string[] Statuses = ["Pending", "Approved", "Rejected"];
    private long _companyId;
    private long _reviewerId;
    private TimeEntry? _entry;
    private TimeAdjustmentRequest? _existing;

    protected override async Task ValidateBusinessRules(RequestTimeAdjustment request)
    {
        var logged = await loggedUser.User();
        // A user with no current company fails at once, before the other checks are gathered.
        _companyId = logged.CurrentCompanyId ?? throw HttpError.UnprocessableEntity([("CurrentCompanyId", "Usuario sem empresa atual.")]);
        _reviewerId = logged.Id;
        var errors = new List<(string Property, string Error)>();
        _entry = await repository.GetEntryAsync(request.TimeEntryId, _companyId);

        if (_entry is null) errors.Add(("TimeEntryId", "Registro de ponto invalido."));
        if (string.IsNullOrWhiteSpace(request.Reason)) errors.Add(("Reason", "Motivo e obrigatorio."));
        if (!Statuses.Contains(request.Status)) errors.Add(("Status", "Status invalido."));

        if (request.Id > 0 && (_existing = await repository.GetAdjustmentAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Solicitacao de ajuste nao encontrada."));

        if (errors.Any()) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseTimeAdjustment> ExecuteCore(RequestTimeAdjustment request)
    {
        // The employee comes from the clock entry, not from the request, so the adjustment always
        // belongs to the entry's owner, even on updates.
        var item = _existing ?? new TimeAdjustmentRequest { CompanyId = _companyId, TimeEntryId = request.TimeEntryId, UserId = _entry!.UserId };
        item.TimeEntryId = request.TimeEntryId; item.UserId = _entry!.UserId;
        item.RequestedClockIn = ListTimeAttendanceBoardUseCase.EnsureUtc(request.RequestedClockIn);
        item.RequestedBreakOut = ListTimeAttendanceBoardUseCase.EnsureUtc(request.RequestedBreakOut);
        item.RequestedBreakIn = ListTimeAttendanceBoardUseCase.EnsureUtc(request.RequestedBreakIn);
        item.RequestedClockOut = ListTimeAttendanceBoardUseCase.EnsureUtc(request.RequestedClockOut);
        item.Reason = request.Reason.Trim(); item.Status = request.Status;
        item.ReviewComment = ListTimeAttendanceBoardUseCase.Normalize(request.ReviewComment);

        // The reviewer is replaced on every Approved or Rejected save, while ReviewedAt keeps the
        // time of the first review.
        if (request.Status is "Approved" or "Rejected")
        {
            item.ReviewedByUserId = _reviewerId; item.ReviewedAt = item.ReviewedAt ?? DateTime.UtcNow;
        }

        // Only requested times that are not null replace the entry's. A request with only
        // RequestedClockIn set changes ClockIn and leaves the break and clock-out times as they
        // were. Saving an approved request again copies the times once more.
        if (request.Status == "Approved")
        {
            _entry.ClockIn = item.RequestedClockIn ?? _entry.ClockIn;
            _entry.BreakOut = item.RequestedBreakOut ?? _entry.BreakOut;
            _entry.BreakIn = item.RequestedBreakIn ?? _entry.BreakIn;
            _entry.ClockOut = item.RequestedClockOut ?? _entry.ClockOut;
            _entry.Status = "Adjusted";
            repository.UpdateEntry(_entry);
        }

        // Nothing has been committed before this point, so the entry change and the request are
        // written together.
        if (_existing is null) await repository.AddAdjustmentAsync(item);
        else repository.UpdateAdjustment(item);
        await unityOfWork.CommitAsync();
        return TimeAttendanceMapper.Map(await repository.GetAdjustmentAsync(item.Id, _companyId))!;
    }
}
