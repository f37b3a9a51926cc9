/*
 * Declares the eight onboarding contracts: one board query with no request, six saves that each
 * take a request and return the saved item, and an invite sender. The plan save and the invite
 * sender both return a plan response.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Onboarding;

public interface IListOnboardingBoardUseCase
{
    Task<ResponseOnboardingBoard> Execute();
}

public interface ISaveOnboardingPlanUseCase
{
    Task<ResponseOnboardingPlan> Execute(RequestOnboardingPlan request);
}

public interface ISaveOnboardingChecklistItemUseCase
{
    Task<ResponseOnboardingChecklistItem> Execute(RequestOnboardingChecklistItem request);
}

public interface ISaveOnboardingDocumentRequestUseCase
{
    Task<ResponseOnboardingDocumentRequest> Execute(RequestOnboardingDocumentRequest request);
}

public interface ISaveOnboardingTaskUseCase
{
    Task<ResponseOnboardingTask> Execute(RequestOnboardingTask request);
}

public interface ISaveOnboardingPolicyAcceptanceUseCase
{
    Task<ResponseOnboardingPolicyAcceptance> Execute(RequestOnboardingPolicyAcceptance request);
}

public interface ISaveOnboardingJourneyStepUseCase
{
    Task<ResponseOnboardingJourneyStep> Execute(RequestOnboardingJourneyStep request);
}

public interface ISendOnboardingInviteUseCase
{
    /// <summary>
    /// Returns the plan rather than anything about the mail, so callers receive the plan with its
    /// updated invitation fields.
    /// </summary>
    Task<ResponseOnboardingPlan> Execute(RequestSendOnboardingInvite request);
}
