/*
 * Saves one onboarding task under a plan of the logged user's company, following the same
 * validate-then-write pattern as the other onboarding child saves. Plan and record checks are
 * collected into one error; then the loaded or new task is filled, committed and mapped.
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

public sealed class SaveOnboardingTaskUseCase(ILoggedUser loggedUser, IOnboardingRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestOnboardingTask, ResponseOnboardingTask>, ISaveOnboardingTaskUseCase
{
    private long _companyId;
    private OnboardingTask? _existing;

    protected override async Task ValidateBusinessRules(RequestOnboardingTask request)
    {
        _companyId = await ListOnboardingBoardUseCase.CurrentCompany(loggedUser);
        var errors = await ListOnboardingBoardUseCase.PlanErrors(repository, request.PlanId, _companyId);
        // Only a positive Id triggers the lookup, and the lookup is limited to the company.
        if (request.Id > 0 && (_existing = await repository.GetTaskAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Tarefa de onboarding nao encontrada."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseOnboardingTask> ExecuteCore(RequestOnboardingTask request)
    {
        // When _existing is null, this creates a new task owned by the current company.
        var item = _existing ?? new OnboardingTask { CompanyId = _companyId };
        // PlanId comes from the request, so an update may move the task to another validated plan.
        item.PlanId = request.PlanId;
        item.Title = request.Title.Trim();
        item.Description = ListOnboardingBoardUseCase.Normalize(request.Description);
        item.Status = request.Status;
        // CompletedAt is taken as sent through EnsureUtc, not derived from Status.
        item.DueDate = ListOnboardingBoardUseCase.EnsureUtc(request.DueDate);
        item.CompletedAt = ListOnboardingBoardUseCase.EnsureUtc(request.CompletedAt);
        // CommitAsync persists whichever of add or update was staged.
        if (_existing is null) await repository.AddTaskAsync(item);
        else repository.UpdateTask(item);
        await unityOfWork.CommitAsync();
        return item.MapToResponseOnboardingTask();
    }
}
