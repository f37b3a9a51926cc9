/*
 * Validates and writes one monthly payroll record for an employee of the logged user's company.
 * ValidateBusinessRules resolves the company, the employee and any record named by a positive Id
 * into fields. It collects every rule failure, such as month range, non-negative amounts, allowed
 * status and duplicate month, into one unprocessable-entity error. ExecuteCore copies the request
 * onto the loaded or new record, recalculates it, commits, and returns the reloaded row through
 * EmployeePayrollMapper.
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

namespace Belnero.Backend.Application.UseCases.HumanResources.Payroll;

/// <summary>
/// Creates or updates an employee's payroll record for one month; one record per employee and
/// month. Gross and net pay come from EmployeePayrollRecord.Recalculate.
/// </summary>
public sealed class SaveEmployeePayrollUseCase(
    ILoggedUser loggedUser,
    IEmployeePayrollRepository repository,
    IUserReadOnlyRepository userRepository,
    IUnityOfWork unityOfWork) : UseCaseBase<RequestEmployeePayrollRecord, ResponseEmployeePayrollRecord>, ISaveEmployeePayrollUseCase
{
    /// <summary>
    /// These are the allowed status values. Contains compares them exactly, so a different casing
    /// such as draft is rejected.
    /// </summary>
    private static readonly string[] Statuses = ["Draft", "Closed", "Paid"];
    /// <summary>
    /// These fields are filled by validation and consumed by ExecuteCore, so an instance serves one
    /// call at a time.
    /// </summary>
    private long _companyId;
    private Domain.Entities.User? _employee;
    private EmployeePayrollRecord? _existing;

    protected override async Task ValidateBusinessRules(RequestEmployeePayrollRecord request)
    {
        var errors = new List<(string Property, string Error)>();
        _companyId = await ListEmployeesUseCase.CurrentCompany(loggedUser);
        if ((_employee = await userRepository.GetEmployeeForUpdateByIdentifierAsync(request.UserIdentifier, _companyId)) is null)
            errors.Add(("UserIdentifier", "Colaborador nao encontrado nessa empresa."));
        // Months outside 1 to 12, such as 0 or 13, are rejected.
        if (request.CompetenceMonth is < 1 or > 12) errors.Add(("CompetenceMonth", "Mes de competencia invalido."));
        // One error covers all seven amounts: if any of them is below zero, the Amounts error is
        // added once.
        if (new[] { request.BaseSalary, request.Earnings, request.OvertimeAmount, request.BonusAmount, request.BenefitDeductions, request.TaxDeductions, request.OtherDeductions }.Any(value => value < 0))
            errors.Add(("Amounts", "Valores nao podem ser negativos."));
        if (!Statuses.Contains(request.Status)) errors.Add(("Status", "Status invalido."));
        // Only a positive Id triggers the lookup, limited to the current company.
        if (request.Id > 0 && (_existing = await repository.GetByIdAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Folha de pagamento nao encontrada."));
        // This check is skipped when the employee was not found. Another record for the same
        // employee and month is a conflict unless it is the record being saved. For example,
        // creating with Id 0 while record 42 holds that month gives 42 != 0 and an error, while
        // updating record 42 itself gives 42 == 42 and passes.
        if (_employee is not null && await repository.GetByCompetenceAsync(_companyId, _employee.Id, request.CompetenceYear, request.CompetenceMonth) is { } other && other.Id != request.Id)
            errors.Add(("CompetenceMonth", "Ja existe folha deste colaborador nesta competencia."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseEmployeePayrollRecord> ExecuteCore(RequestEmployeePayrollRecord request)
    {
        // Existing records keep their company; new records take the current company.
        var item = _existing ?? new EmployeePayrollRecord { CompanyId = _companyId };
        // The ! relies on validation having thrown when no employee was found.
        item.User = _employee!;
        item.CompetenceYear = request.CompetenceYear;
        item.CompetenceMonth = request.CompetenceMonth;
        item.BaseSalary = request.BaseSalary;
        item.Earnings = request.Earnings;
        item.OvertimeAmount = request.OvertimeAmount;
        item.BonusAmount = request.BonusAmount;
        item.BenefitDeductions = request.BenefitDeductions;
        item.TaxDeductions = request.TaxDeductions;
        item.OtherDeductions = request.OtherDeductions;
        item.Status = request.Status;
        item.PaymentDate = request.PaymentDate;
        item.Notes = request.Notes;
        // Runs after every field, amounts included, has been copied from the request.
        item.Recalculate();

        // Add or Update stages the change; nothing is written until CommitAsync.
        if (_existing is null) await repository.AddAsync(item);
        else repository.Update(item);
        await unityOfWork.CommitAsync();
        // The committed record is read back by id and company for the mapper. ! assumes it is
        // found, and item.Id is read after the commit.
        return EmployeePayrollMapper.Map((await repository.GetByIdAsync(item.Id, _companyId))!);
    }
}
