/*
 * Creates or updates the assignment of a work schedule to an employee in the logged user's current
 * company. ValidateBusinessRules resolves the company and loads the employee into fields. For a
 * positive Id it also loads the stored assignment. It collects every failed check and throws them
 * together as one unprocessable-entity error. ExecuteCore reuses those fields, so it must run
 * after validation on the same instance, and one instance holds one request's state.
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

public sealed class SaveEmployeeWorkScheduleUseCase(
    ILoggedUser loggedUser,
    ITimeAttendanceRepository repository,
    IUserReadOnlyRepository userRepository,
    IUnityOfWork unityOfWork)
    : UseCaseBase<RequestEmployeeWorkSchedule, ResponseEmployeeWorkSchedule>,
        ISaveEmployeeWorkScheduleUseCase
{
    private long _companyId;
    private Domain.Entities.User? _employee;
    private EmployeeWorkSchedule? _existing;

    protected override async Task ValidateBusinessRules(RequestEmployeeWorkSchedule request)
    {
        var errors = new List<(string Property, string Error)>();
        _companyId = await ListTimeAttendanceBoardUseCase.CurrentCompany(loggedUser);
        _employee = await userRepository.GetEmployeeForUpdateByIdentifierAsync(
            request.UserIdentifier,
            _companyId
        );

        if (_employee is null)
            errors.Add(("UserIdentifier", "Colaborador nao encontrado nessa empresa."));

        if (await repository.GetScheduleAsync(request.WorkScheduleId, _companyId) is null)
            errors.Add(("WorkScheduleId", "Jornada invalida."));

        // A null EffectiveTo skips this check, and an end equal to the start passes, so a
        // single-day range is accepted.
        if (request.EffectiveTo is not null && request.EffectiveTo < request.EffectiveFrom)
            errors.Add(("EffectiveTo", "Fim da vigencia deve ser maior ou igual ao inicio."));

        // An Id of zero or less means a new assignment and leaves _existing unset, because the
        // assignment inside the condition only runs for a positive Id.
        if (
            request.Id > 0
            && (
                _existing = await repository.GetEmployeeScheduleAsync(request.Id, _companyId)
            )
                is null
        )
            errors.Add(("Id", "Escala do colaborador nao encontrada."));

        if (errors.Any())
            throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseEmployeeWorkSchedule> ExecuteCore(
        RequestEmployeeWorkSchedule request
    )
    {
        var item =
            _existing
            ?? new EmployeeWorkSchedule { CompanyId = _companyId, UserId = _employee!.Id };
        // UserId is written on updates too, so an existing assignment moves to whichever employee
        // the request names.
        item.UserId = _employee!.Id;
        item.WorkScheduleId = request.WorkScheduleId;
        item.EffectiveFrom = ListTimeAttendanceBoardUseCase.EnsureUtc(request.EffectiveFrom);
        item.EffectiveTo = ListTimeAttendanceBoardUseCase.EnsureUtc(request.EffectiveTo);

        if (_existing is null)
            await repository.AddEmployeeScheduleAsync(item);
        else
            repository.UpdateEmployeeSchedule(item);
        await unityOfWork.CommitAsync();
        // The row is fetched again by item.Id after the commit, and the null-forgiving operator
        // takes for granted that this fetch finds it.
        return TimeAttendanceMapper.Map(
            await repository.GetEmployeeScheduleAsync(item.Id, _companyId)
        )!;
    }
}
