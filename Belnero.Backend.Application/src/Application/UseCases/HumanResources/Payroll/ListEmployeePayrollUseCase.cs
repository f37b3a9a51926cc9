/*
 * Lists the payroll records of the signed-in user's current company as response objects.
 * ValidateBusinessRules reads the logged-in user and stores the company id in _companyId, and
 * ExecuteCore uses that id to load the records, so validation has to run before execution. Each
 * record goes through EmployeePayrollMapper, which overlays the employee's identity fields on top
 * of the generated mapping.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Payroll;

internal static class EmployeePayrollMapper
{
    /// <summary>
    /// Copies the record with the generated mapper, then sets the identifier, name and email from
    /// payroll.User. That navigation is dereferenced without a null check, so the repository must
    /// load User with each record.
    /// </summary>
    public static ResponseEmployeePayrollRecord Map(EmployeePayrollRecord payroll)
    {
        var response = payroll.MapToResponseEmployeePayrollRecord();
        response.UserIdentifier = payroll.User.UserIdentifier;
        response.EmployeeName = payroll.User.Name;
        response.EmployeeEmail = payroll.User.Email;
        return response;
    }
}

public sealed class ListEmployeePayrollUseCase : UseCaseBaseWithoutRequest<IList<ResponseEmployeePayrollRecord>>, IListEmployeePayrollUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IEmployeePayrollRepository _payrollRepository;
    private long _companyId;

    public ListEmployeePayrollUseCase(ILoggedUser loggedUser, IEmployeePayrollRepository payrollRepository)
    {
        _loggedUser = loggedUser;
        _payrollRepository = payrollRepository;
    }

    protected override async Task ValidateBusinessRules()
    {
        var user = await _loggedUser.User();
        if (!user.CurrentCompanyId.HasValue)
            throw HttpError.UnprocessableEntity([(nameof(user.CurrentCompanyId), "Usuario sem empresa atual.")], "Falha na validacao");
        // Stored for ExecuteCore. A user with no current company is rejected above, so no listing
        // ever runs with the default id of 0.
        _companyId = user.CurrentCompanyId.Value;
    }

    protected override async Task<IList<ResponseEmployeePayrollRecord>> ExecuteCore()
    {
        // The company id scopes the query, so only that company's records are returned. An empty
        // result maps to an empty list, not an error.
        var records = await _payrollRepository.ListByCompanyAsync(_companyId);
        return records.Select(EmployeePayrollMapper.Map).ToList();
    }
}
