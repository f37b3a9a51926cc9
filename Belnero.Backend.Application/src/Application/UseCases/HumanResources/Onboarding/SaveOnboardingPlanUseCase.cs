/*
 * Creates or updates an onboarding plan for an employee of the logged user's company. Unlike the
 * child saves, it builds its own error list, checking the employee and, for a positive Id, the
 * plan, and throws both errors together. ExecuteCore links the plan to the employee by id and
 * stores normalized status and notes along with UTC-converted dates.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Onboarding;

public sealed class SaveOnboardingPlanUseCase(
    ILoggedUser loggedUser,
    IOnboardingRepository repository,
    IUserReadOnlyRepository userRepository,
    IUnityOfWork unityOfWork)
    : UseCaseBase<RequestOnboardingPlan, ResponseOnboardingPlan>, ISaveOnboardingPlanUseCase
{
    private long _companyId;
    private Domain.Entities.User? _employee;
    private OnboardingPlan? _existing;

    protected override async Task ValidateBusinessRules(RequestOnboardingPlan request)
    {
        var errors = new List<(string, string)>();
        _companyId = await ListOnboardingBoardUseCase.CurrentCompany(loggedUser);
        // The employee lookup is filtered by company, so a user of another company is reported as
        // not found.
        if ((_employee = await userRepository.GetEmployeeForUpdateByIdentifierAsync(request.UserIdentifier, _companyId)) is null)
            errors.Add(("UserIdentifier", "Colaborador nao encontrado nessa empresa."));
        // Only a positive Id is looked up; zero or below leads to a new plan.
        if (request.Id > 0 && (_existing = await repository.GetPlanAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Plano de onboarding nao encontrado."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseOnboardingPlan> ExecuteCore(RequestOnboardingPlan request)
    {
        var item = _existing ?? new OnboardingPlan { CompanyId = _companyId };
        // Only the employee's id is stored. The ! relies on validation having thrown for a missing
        // employee.
        item.UserId = _employee!.Id;
        // When Normalize yields null the status becomes Draft; a non-null result is stored as
        // returned.
        item.Status = ListOnboardingBoardUseCase.Normalize(request.Status) ?? "Draft";
        // Dates are passed through EnsureUtc before they are assigned.
        item.AdmissionDate = ListOnboardingBoardUseCase.EnsureUtc(request.AdmissionDate);
        item.CompletedAt = ListOnboardingBoardUseCase.EnsureUtc(request.CompletedAt);
        item.Notes = ListOnboardingBoardUseCase.Normalize(request.Notes);
        // Add stages a new plan and UpdatePlan marks the loaded one; CommitAsync writes it.
        if (_existing is null) await repository.AddPlanAsync(item);
        else repository.UpdatePlan(item);
        await unityOfWork.CommitAsync();
        return item.MapToResponseOnboardingPlan();
    }
}
