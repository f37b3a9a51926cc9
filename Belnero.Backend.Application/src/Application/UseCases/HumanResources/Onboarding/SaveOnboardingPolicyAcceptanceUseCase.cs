/*
 * Records whether an employee accepted a policy within an onboarding plan of the current company.
 * Validation reuses PlanErrors and adds an Id error when a positive Id is not found, then throws
 * once. ExecuteCore writes the request onto the loaded or new entity, commits, and maps it.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Onboarding;

public sealed class SaveOnboardingPolicyAcceptanceUseCase(ILoggedUser loggedUser, IOnboardingRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestOnboardingPolicyAcceptance, ResponseOnboardingPolicyAcceptance>, ISaveOnboardingPolicyAcceptanceUseCase
{
    private long _companyId;
    private OnboardingPolicyAcceptance? _existing;

    protected override async Task ValidateBusinessRules(RequestOnboardingPolicyAcceptance request)
    {
        _companyId = await ListOnboardingBoardUseCase.CurrentCompany(loggedUser);
        // Starting from PlanErrors means a missing plan and a missing record are reported in the
        // same exception.
        var errors = await ListOnboardingBoardUseCase.PlanErrors(repository, request.PlanId, _companyId);
        if (request.Id > 0 && (_existing = await repository.GetPolicyAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Aceite de politica nao encontrado."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseOnboardingPolicyAcceptance> ExecuteCore(RequestOnboardingPolicyAcceptance request)
    {
        // A new acceptance is owned by the current company; a loaded one keeps its company.
        var item = _existing ?? new OnboardingPolicyAcceptance { CompanyId = _companyId };
        item.PlanId = request.PlanId;
        // PolicyName is trimmed, while PolicyUrl and Notes go through Normalize.
        item.PolicyName = request.PolicyName.Trim();
        item.PolicyUrl = ListOnboardingBoardUseCase.Normalize(request.PolicyUrl);
        item.Status = request.Status;
        // AcceptedAt is taken from the request through EnsureUtc, independent of Status.
        item.AcceptedAt = ListOnboardingBoardUseCase.EnsureUtc(request.AcceptedAt);
        item.Notes = ListOnboardingBoardUseCase.Normalize(request.Notes);
        // Add or update follows whether validation loaded a record.
        if (_existing is null) await repository.AddPolicyAsync(item);
        else repository.UpdatePolicy(item);
        await unityOfWork.CommitAsync();
        return item.MapToResponseOnboardingPolicyAcceptance();
    }
}
