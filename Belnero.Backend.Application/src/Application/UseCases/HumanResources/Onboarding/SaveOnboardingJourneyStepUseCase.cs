/*
 * Saves one day-numbered journey step of an onboarding plan. ValidateBusinessRules checks that the
 * plan belongs to the current company and that a positive Id names a step of that company,
 * throwing all errors together. ExecuteCore then copies the request onto the loaded step or a new
 * one, commits, and maps the entity.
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

public sealed class SaveOnboardingJourneyStepUseCase(ILoggedUser loggedUser, IOnboardingRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestOnboardingJourneyStep, ResponseOnboardingJourneyStep>, ISaveOnboardingJourneyStepUseCase
{
    private long _companyId;
    private OnboardingJourneyStep? _existing;

    protected override async Task ValidateBusinessRules(RequestOnboardingJourneyStep request)
    {
        _companyId = await ListOnboardingBoardUseCase.CurrentCompany(loggedUser);
        var errors = await ListOnboardingBoardUseCase.PlanErrors(repository, request.PlanId, _companyId);
        // Only a positive Id is looked up, and only among the current company's steps.
        if (request.Id > 0 && (_existing = await repository.GetJourneyStepAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Etapa da jornada nao encontrada."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseOnboardingJourneyStep> ExecuteCore(RequestOnboardingJourneyStep request)
    {
        // A new step takes the current company; a loaded step keeps its own.
        var item = _existing ?? new OnboardingJourneyStep { CompanyId = _companyId };
        item.PlanId = request.PlanId;
        // DayNumber is stored as sent, with no range check in this method.
        item.DayNumber = request.DayNumber;
        item.Title = request.Title.Trim();
        item.Description = ListOnboardingBoardUseCase.Normalize(request.Description);
        item.Status = request.Status;
        // Both optional dates go through the nullable EnsureUtc overload.
        item.ScheduledDate = ListOnboardingBoardUseCase.EnsureUtc(request.ScheduledDate);
        item.CompletedAt = ListOnboardingBoardUseCase.EnsureUtc(request.CompletedAt);
        // Add or update follows whether validation loaded a step, not the Id alone.
        if (_existing is null) await repository.AddJourneyStepAsync(item);
        else repository.UpdateJourneyStep(item);
        await unityOfWork.CommitAsync();
        // The response comes from the in-memory entity after the commit.
        return item.MapToResponseOnboardingJourneyStep();
    }
}
