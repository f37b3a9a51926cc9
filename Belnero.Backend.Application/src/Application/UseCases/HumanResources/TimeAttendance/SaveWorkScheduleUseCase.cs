/*
 * Creates or updates a work schedule in the logged user's current company. Validation checks the
 * name and the numeric limits, and loads the existing schedule when Id > 0. ExecuteCore writes the
 * request onto that schedule or a new one, adds or updates it, and commits.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

public sealed class SaveWorkScheduleUseCase(ILoggedUser loggedUser, ITimeAttendanceRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestWorkSchedule, ResponseWorkSchedule>, ISaveWorkScheduleUseCase
{
    private long _companyId;
    private WorkSchedule? _existing;

    protected override async Task ValidateBusinessRules(RequestWorkSchedule request)
    {
        var errors = new List<(string Property, string Error)>();
        _companyId = await ListTimeAttendanceBoardUseCase.CurrentCompany(loggedUser);
        // Property names are plain strings here, not nameof, so renaming a request property does
        // not change these keys.
        if (string.IsNullOrWhiteSpace(request.Name)) errors.Add(("Name", "Nome da jornada e obrigatorio."));
        // Weekly hours and daily minutes must both be strictly positive, so 0 is rejected for
        // either.
        if (request.WeeklyHours <= 0) errors.Add(("WeeklyHours", "Horas semanais devem ser maiores que zero."));
        if (request.DailyMinutes <= 0) errors.Add(("DailyMinutes", "Minutos diarios devem ser maiores que zero."));
        // Tolerance may be 0 but not negative.
        if (request.ToleranceMinutes < 0) errors.Add(("ToleranceMinutes", "Tolerancia nao pode ser negativa."));
        // The lookup runs only for Id > 0. With Id 0, _existing stays null and ExecuteCore inserts
        // a new schedule.
        if (request.Id > 0 && (_existing = await repository.GetScheduleAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Jornada nao encontrada."));
        // All collected errors are thrown together. Unlike the recruitment use cases, no title
        // message is passed.
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseWorkSchedule> ExecuteCore(RequestWorkSchedule request)
    {
        var item = _existing ?? new WorkSchedule { CompanyId = _companyId };
        item.Name = request.Name.Trim();
        // When Normalize returns null, the type falls back to Fixed.
        item.ScheduleType = ListTimeAttendanceBoardUseCase.Normalize(request.ScheduleType) ?? "Fixed";
        item.WeeklyHours = request.WeeklyHours;
        item.DailyMinutes = request.DailyMinutes;
        item.ToleranceMinutes = request.ToleranceMinutes;
        // The four times are copied without checking their order against each other.
        item.StartTime = request.StartTime;
        item.BreakStartTime = request.BreakStartTime;
        item.BreakEndTime = request.BreakEndTime;
        item.EndTime = request.EndTime;
        item.Notes = ListTimeAttendanceBoardUseCase.Normalize(request.Notes)!;
        if (_existing is null) await repository.AddScheduleAsync(item);
        else repository.UpdateSchedule(item);
        await unityOfWork.CommitAsync();
        return TimeAttendanceMapper.Map(item);
    }
}
