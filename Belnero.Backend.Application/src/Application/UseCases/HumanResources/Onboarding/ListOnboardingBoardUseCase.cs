/*
 * Builds the onboarding board for the logged user's company and also hosts helpers shared by the
 * onboarding save use cases. ValidateBusinessRules stores the company in a field, and ExecuteCore
 * fills six lists from the repository, each mapped by its generated mapping. CurrentCompany,
 * Normalize and both EnsureUtc overloads delegate to the recruitment board use case, so onboarding
 * and recruitment treat company, text and dates alike. PlanErrors returns a fresh list, holding
 * one PlanId error when the plan is not in the company, which the child saves then append to.
 */
using Belnero.Backend.Application.UseCases.HumanResources.Recruitment;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Onboarding;

public sealed class ListOnboardingBoardUseCase(ILoggedUser loggedUser, IOnboardingRepository repository)
    : UseCaseBaseWithoutRequest<ResponseOnboardingBoard>, IListOnboardingBoardUseCase
{
    private long _companyId;

    /// <summary>
    /// Company resolution sits in validation so that ExecuteCore can read _companyId.
    /// </summary>
    protected override async Task ValidateBusinessRules() => _companyId = await CurrentCompany(loggedUser);

    /// <summary>
    /// The six queries are awaited one after another in initializer order, not concurrently.
    /// </summary>
    protected override async Task<ResponseOnboardingBoard> ExecuteCore() => new()
    {
        Plans = (await repository.ListPlansAsync(_companyId)).Select(x => x.MapToResponseOnboardingPlan()).ToList(),
        Checklist = (await repository.ListChecklistAsync(_companyId)).Select(x => x.MapToResponseOnboardingChecklistItem()).ToList(),
        Documents = (await repository.ListDocumentsAsync(_companyId)).Select(x => x.MapToResponseOnboardingDocumentRequest()).ToList(),
        Tasks = (await repository.ListTasksAsync(_companyId)).Select(x => x.MapToResponseOnboardingTask()).ToList(),
        Policies = (await repository.ListPoliciesAsync(_companyId)).Select(x => x.MapToResponseOnboardingPolicyAcceptance()).ToList(),
        Journey = (await repository.ListJourneyAsync(_companyId)).Select(x => x.MapToResponseOnboardingJourneyStep()).ToList()
    };

    internal static Task<long> CurrentCompany(ILoggedUser loggedUser) => ListRecruitmentBoardUseCase.CurrentCompany(loggedUser);

    internal static string? Normalize(string? value) => ListRecruitmentBoardUseCase.Normalize(value);

    internal static DateTime EnsureUtc(DateTime value) => ListRecruitmentBoardUseCase.EnsureUtc(value);

    /// <summary>
    /// This nullable overload serves optional dates such as CompletedAt.
    /// </summary>
    internal static DateTime? EnsureUtc(DateTime? value) => ListRecruitmentBoardUseCase.EnsureUtc(value);

    /// <summary>
    /// Starts the error list of a plan's child: the plan must belong to the current company.
    /// </summary>
    internal static async Task<List<(string, string)>> PlanErrors(IOnboardingRepository repository, long planId, long companyId)
        => await repository.GetPlanAsync(planId, companyId) is null ? [("PlanId", "Plano de onboarding nao encontrado.")] : [];
}
