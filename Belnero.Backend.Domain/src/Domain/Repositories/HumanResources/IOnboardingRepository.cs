/*
 * Declares company-scoped persistence for six kinds of onboarding records: plans, checklist items,
 * document requests, tasks, policy acceptances and journey steps. Each kind has the same four
 * members: a list by company, a get by id and company, an async add and a synchronous update.
 * Every read takes a company id, so callers must pass the company they act for alongside any
 * record id. None of the members deletes a record.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.HumanResources;

public interface IOnboardingRepository
{
    Task<IList<OnboardingPlan>> ListPlansAsync(long companyId, CancellationToken ct = default);
    /// <summary>
    /// The return type is not nullable, so this contract has no null result for an id that is
    /// absent from the company. How that case surfaces is left to the implementation, and the same
    /// holds for every Get in this interface.
    /// </summary>
    Task<OnboardingPlan> GetPlanAsync(long id, long companyId, CancellationToken ct = default);
    Task AddPlanAsync(OnboardingPlan plan, CancellationToken ct = default);
    /// <summary>
    /// Update is synchronous and takes no cancellation token, while Add is awaited. Neither
    /// signature includes a save step, so persisting changes happens outside this interface.
    /// </summary>
    void UpdatePlan(OnboardingPlan plan);

    Task<IList<OnboardingChecklistItem>> ListChecklistAsync(long companyId, CancellationToken ct = default);
    Task<OnboardingChecklistItem> GetChecklistItemAsync(long id, long companyId, CancellationToken ct = default);
    Task AddChecklistItemAsync(OnboardingChecklistItem item, CancellationToken ct = default);
    void UpdateChecklistItem(OnboardingChecklistItem item);

    Task<IList<OnboardingDocumentRequest>> ListDocumentsAsync(long companyId, CancellationToken ct = default);
    Task<OnboardingDocumentRequest> GetDocumentRequestAsync(long id, long companyId, CancellationToken ct = default);
    Task AddDocumentRequestAsync(OnboardingDocumentRequest item, CancellationToken ct = default);
    void UpdateDocumentRequest(OnboardingDocumentRequest item);

    Task<IList<OnboardingTask>> ListTasksAsync(long companyId, CancellationToken ct = default);
    Task<OnboardingTask> GetTaskAsync(long id, long companyId, CancellationToken ct = default);
    Task AddTaskAsync(OnboardingTask item, CancellationToken ct = default);
    void UpdateTask(OnboardingTask item);

    Task<IList<OnboardingPolicyAcceptance>> ListPoliciesAsync(long companyId, CancellationToken ct = default);
    Task<OnboardingPolicyAcceptance> GetPolicyAsync(long id, long companyId, CancellationToken ct = default);
    Task AddPolicyAsync(OnboardingPolicyAcceptance item, CancellationToken ct = default);
    void UpdatePolicy(OnboardingPolicyAcceptance item);

    Task<IList<OnboardingJourneyStep>> ListJourneyAsync(long companyId, CancellationToken ct = default);
    Task<OnboardingJourneyStep> GetJourneyStepAsync(long id, long companyId, CancellationToken ct = default);
    Task AddJourneyStepAsync(OnboardingJourneyStep item, CancellationToken ct = default);
    void UpdateJourneyStep(OnboardingJourneyStep item);
}
