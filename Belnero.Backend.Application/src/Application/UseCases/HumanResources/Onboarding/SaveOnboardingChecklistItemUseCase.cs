/*
 * Validates and then writes one onboarding checklist item under a plan of the current company.
 * Validation starts from the list PlanErrors returns and adds an Id error when a positive Id is
 * not found in the company, then throws once with every error. ExecuteCore edits the found item or
 * a new one and commits.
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

public sealed class SaveOnboardingChecklistItemUseCase(ILoggedUser loggedUser, IOnboardingRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestOnboardingChecklistItem, ResponseOnboardingChecklistItem>, ISaveOnboardingChecklistItemUseCase
{
    private long _companyId;
    private OnboardingChecklistItem? _existing;

    protected override async Task ValidateBusinessRules(RequestOnboardingChecklistItem request)
    {
        _companyId = await ListOnboardingBoardUseCase.CurrentCompany(loggedUser);
        // The returned list is new for each call, so adding to it here only affects this request.
        var errors = await ListOnboardingBoardUseCase.PlanErrors(repository, request.PlanId, _companyId);
        // An Id of zero or below means create; a positive Id must exist in this company.
        if (request.Id > 0 && (_existing = await repository.GetChecklistItemAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Item do checklist nao encontrado."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseOnboardingChecklistItem> ExecuteCore(RequestOnboardingChecklistItem request)
    {
        var item = _existing ?? new OnboardingChecklistItem { CompanyId = _companyId };
        // PlanId is overwritten from the request, so an update can move the item to another plan
        // that passed the company check.
        item.PlanId = request.PlanId;
        item.Title = request.Title.Trim();
        item.Category = ListOnboardingBoardUseCase.Normalize(request.Category);
        item.Status = request.Status;
        // Both dates pass through EnsureUtc before they are stored.
        item.DueDate = ListOnboardingBoardUseCase.EnsureUtc(request.DueDate);
        item.CompletedAt = ListOnboardingBoardUseCase.EnsureUtc(request.CompletedAt);
        item.Notes = ListOnboardingBoardUseCase.Normalize(request.Notes);
        // Add or update is chosen by whether validation loaded an item, not by the Id alone.
        if (_existing is null) await repository.AddChecklistItemAsync(item);
        else repository.UpdateChecklistItem(item);
        await unityOfWork.CommitAsync();
        // The in-memory item is mapped directly, without reading it back.
        return item.MapToResponseOnboardingChecklistItem();
    }
}
