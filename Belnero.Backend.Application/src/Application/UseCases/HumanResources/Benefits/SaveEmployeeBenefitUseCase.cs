/*
 * Creates or updates an employee's benefit in the logged user's company. ValidateBusinessRules
 * finds the employee by identifier within the company and requires type, provider and plan. It
 * also checks the date order and, for a positive Id, an existing benefit, then throws all errors
 * together. ExecuteCore uses the employee and benefit stored during validation, saves, and returns
 * the benefit read back from the repository.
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

namespace Belnero.Backend.Application.UseCases.HumanResources.Benefits;

public sealed class SaveEmployeeBenefitUseCase(
    ILoggedUser loggedUser,
    IEmployeeBenefitRepository repository,
    IUserReadOnlyRepository userRepository,
    IUnityOfWork unityOfWork) : UseCaseBase<RequestEmployeeBenefit, ResponseEmployeeBenefit>, ISaveEmployeeBenefitUseCase
{
    private long _companyId;
    /// <summary>
    /// Set during validation, and never null once ExecuteCore runs, because a missing employee
    /// throws first.
    /// </summary>
    private Domain.Entities.User? _employee;
    private EmployeeBenefit? _existing;

    protected override async Task ValidateBusinessRules(RequestEmployeeBenefit request)
    {
        var errors = new List<(string Property, string Error)>();
        _companyId = await ListEmployeesUseCase.CurrentCompany(loggedUser);
        if ((_employee = await userRepository.GetEmployeeForUpdateByIdentifierAsync(request.UserIdentifier, _companyId)) is null)
            errors.Add(("UserIdentifier", "Colaborador nao encontrado nessa empresa."));
        if (string.IsNullOrWhiteSpace(request.BenefitType)) errors.Add(("BenefitType", "Tipo de beneficio e obrigatorio."));
        if (string.IsNullOrWhiteSpace(request.Provider)) errors.Add(("Provider", "Fornecedor e obrigatorio."));
        if (string.IsNullOrWhiteSpace(request.PlanName)) errors.Add(("PlanName", "Plano e obrigatorio."));
        // An end date equal to the effective date passes; only an end before it is rejected.
        if (request.EndDate < request.EffectiveDate) errors.Add(("EndDate", "Data final deve ser maior ou igual a data de vigencia."));
        if (request.Id > 0 && (_existing = await repository.GetByIdAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Beneficio nao encontrado."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseEmployeeBenefit> ExecuteCore(RequestEmployeeBenefit request)
    {
        var item = _existing ?? new EmployeeBenefit { CompanyId = _companyId };
        item.User = _employee!;
        item.BenefitType = request.BenefitType.Trim();
        item.Provider = request.Provider.Trim();
        item.PlanName = request.PlanName.Trim();
        item.PolicyNumber = request.PolicyNumber;
        item.EnrollmentDate = request.EnrollmentDate;
        item.EffectiveDate = request.EffectiveDate;
        item.EndDate = request.EndDate;
        item.EmployerCost = request.EmployerCost;
        item.EmployeeCost = request.EmployeeCost;
        item.PayrollDeduction = request.PayrollDeduction;
        // Status, policy number and notes are stored as sent, without trimming or defaults.
        item.Status = request.Status;
        item.Notes = request.Notes;

        if (_existing is null) await repository.AddAsync(item);
        else repository.Update(item);
        await unityOfWork.CommitAsync();
        // Reading the benefit back gives the mapper a record with its User navigation for the
        // employee fields. The null-forgiving operator assumes the just-saved row is found.
        return EmployeeBenefitMapper.Map((await repository.GetByIdAsync(item.Id, _companyId))!);
    }
}
