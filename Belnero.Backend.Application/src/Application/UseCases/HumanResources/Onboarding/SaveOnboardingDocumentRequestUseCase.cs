/*
 * Creates or updates a document requested from an employee during onboarding, scoped to a plan of
 * the logged user's company. Validation collects a missing-plan error and, for a positive Id, a
 * missing-record error, then throws one unprocessable-entity exception. ExecuteCore reuses the
 * _existing value found in that step.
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

public sealed class SaveOnboardingDocumentRequestUseCase(ILoggedUser loggedUser, IOnboardingRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestOnboardingDocumentRequest, ResponseOnboardingDocumentRequest>, ISaveOnboardingDocumentRequestUseCase
{
    private long _companyId;
    private OnboardingDocumentRequest? _existing;

    protected override async Task ValidateBusinessRules(RequestOnboardingDocumentRequest request)
    {
        _companyId = await ListOnboardingBoardUseCase.CurrentCompany(loggedUser);
        var errors = await ListOnboardingBoardUseCase.PlanErrors(repository, request.PlanId, _companyId);
        // The lookup is filtered by company, so a request from another company reads as not found.
        if (request.Id > 0 && (_existing = await repository.GetDocumentRequestAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Documento solicitado nao encontrado."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseOnboardingDocumentRequest> ExecuteCore(RequestOnboardingDocumentRequest request)
    {
        // A new entity is stamped with the current company; a loaded one keeps the CompanyId it
        // was found under.
        var item = _existing ?? new OnboardingDocumentRequest { CompanyId = _companyId };
        // On an update, setting PlanId reassigns the request to the plan just validated.
        item.PlanId = request.PlanId;
        item.DocumentName = request.DocumentName.Trim();
        item.Required = request.Required;
        item.Status = request.Status;
        // Both dates go through EnsureUtc before storage.
        item.DueDate = ListOnboardingBoardUseCase.EnsureUtc(request.DueDate);
        item.ReceivedAt = ListOnboardingBoardUseCase.EnsureUtc(request.ReceivedAt);
        // FileUrl and Notes are stored exactly as Normalize returns them, which may be null.
        item.FileUrl = ListOnboardingBoardUseCase.Normalize(request.FileUrl);
        item.Notes = ListOnboardingBoardUseCase.Normalize(request.Notes);
        // Add stages a new row and Update marks the loaded one; CommitAsync writes either.
        if (_existing is null) await repository.AddDocumentRequestAsync(item);
        else repository.UpdateDocumentRequest(item);
        await unityOfWork.CommitAsync();
        // The response is mapped from the entity in memory after the commit.
        return item.MapToResponseOnboardingDocumentRequest();
    }
}
