/*
 * Validates and writes one leave request in two phases. ValidateBusinessRules resolves the
 * company, the employee and any record named by a positive Id into fields, gathering all errors
 * into one unprocessable-entity exception. ExecuteCore copies the request onto the loaded or new
 * entity, commits, and returns the reloaded record through EmployeeLeaveMapper.
 */
using Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.LeaveRequests;

/// <summary>
/// Creates or updates a leave request of an employee of the current company; saving it as Approved
/// or Rejected records the logged user as reviewer.
/// </summary>
public sealed class SaveEmployeeLeaveUseCase(
    ILoggedUser loggedUser,
    IEmployeeLeaveRepository repository,
    IUserReadOnlyRepository userRepository,
    IUnityOfWork unityOfWork) : UseCaseBase<RequestEmployeeLeave, ResponseEmployeeLeave>, ISaveEmployeeLeaveUseCase
{
    /// <summary>
    /// These fields are filled by validation and consumed by ExecuteCore, which ties an instance to
    /// one call at a time.
    /// </summary>
    private long _companyId;
    private Domain.Entities.User? _employee;
    private EmployeeLeaveRequest? _existing;

    protected override async Task ValidateBusinessRules(RequestEmployeeLeave request)
    {
        var errors = new List<(string Property, string Error)>();
        _companyId = await ListEmployeesUseCase.CurrentCompany(loggedUser);
        if ((_employee = await userRepository.GetEmployeeForUpdateByIdentifierAsync(request.UserIdentifier, _companyId)) is null)
            errors.Add(("UserIdentifier", "Colaborador nao encontrado nessa empresa."));
        if (string.IsNullOrWhiteSpace(request.LeaveType)) errors.Add(("LeaveType", "Tipo de ausencia e obrigatorio."));
        // Equal dates pass, so a one-day leave with the same StartDate and EndDate is accepted,
        // while an end one day before the start is rejected.
        if (request.EndDate < request.StartDate) errors.Add(("EndDate", "Data final deve ser maior ou igual a data inicial."));
        // Only a positive Id triggers the lookup, and the lookup is limited to the current
        // company.
        if (request.Id > 0 && (_existing = await repository.GetByIdAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Solicitacao de ausencia nao encontrada."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseEmployeeLeave> ExecuteCore(RequestEmployeeLeave request)
    {
        var item = _existing ?? new EmployeeLeaveRequest { CompanyId = _companyId };
        item.User = _employee!;
        // Validation rejected a blank LeaveType, so Trim runs on a non-blank value.
        item.LeaveType = request.LeaveType.Trim();
        item.StartDate = request.StartDate;
        item.EndDate = request.EndDate;
        // BusinessDays is stored as sent; nothing here derives it from the two dates.
        item.BusinessDays = request.BusinessDays;
        item.Status = request.Status;
        item.Reason = request.Reason;
        item.Notes = request.Notes;
        item.ReviewComment = request.ReviewComment;
        // Approved or Rejected sets the reviewer to the logged user on each save, while ??= keeps
        // the ReviewedAt of the first review.
        if (request.Status is "Approved" or "Rejected")
        {
            item.ReviewedByUserId = (await loggedUser.User()).Id;
            item.ReviewedAt ??= DateTime.UtcNow;
        }

        // Add or Update only stages the change; CommitAsync persists it.
        if (_existing is null) await repository.AddAsync(item);
        else repository.Update(item);
        await unityOfWork.CommitAsync();
        // The record is read back by id and company after the commit, so the response reflects the
        // stored row; ! assumes it is found.
        return EmployeeLeaveMapper.Map((await repository.GetByIdAsync(item.Id, _companyId))!);
    }
}
