/*
 * Issues a new invitation for the employee of an onboarding plan. Validation loads the plan of the
 * current company into _plan or throws. ExecuteCore creates a random token, stores only its hash
 * and an expiry on the plan's user, mails a link holding the raw token, stamps the plan, and
 * commits.
 */
using System.Security.Cryptography;
using Belnero.Backend.Application.UseCases.Admin.Commands.Register;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.Email;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using Microsoft.Extensions.Configuration;

namespace Belnero.Backend.Application.UseCases.HumanResources.Onboarding;

/// <summary>
/// Mails the plan's employee a fresh user invitation (the link confirms it through api/user/confirm-invitation)
/// and records when it was sent.
/// </summary>
public sealed class SendOnboardingInviteUseCase(
    ILoggedUser loggedUser,
    IOnboardingRepository repository,
    IEmailSender emailSender,
    IConfiguration configuration,
    IUnityOfWork unityOfWork)
    : UseCaseBase<RequestSendOnboardingInvite, ResponseOnboardingPlan>, ISendOnboardingInviteUseCase
{
    /// <summary>
    /// Assigned in validation; ExecuteCore assumes it is set and that its User is available.
    /// </summary>
    private OnboardingPlan _plan = null!;

    protected override async Task ValidateBusinessRules(RequestSendOnboardingInvite request)
    {
        var companyId = await ListOnboardingBoardUseCase.CurrentCompany(loggedUser);
        // A plan outside the current company gives the same error as a missing one.
        _plan = await repository.GetPlanAsync(request.PlanId, companyId)
                ?? throw HttpError.UnprocessableEntity([("PlanId", "Plano de onboarding nao encontrado.")], "Falha na validacao");
    }

    protected override async Task<ResponseOnboardingPlan> ExecuteCore(RequestSendOnboardingInvite request)
    {
        // 32 random bytes become a 64-character lowercase hex string.
        var token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(32));
        // This overwrites any earlier hash and expiry on the user; the raw token exists only in
        // the mailed link.
        _plan.User.InvitationTokenHash = RegisterAdminUseCase.HashToken(token);
        // The expiry is measured from the current UTC time plus the shared invitation day count.
        _plan.User.InvitationExpiresAt = DateTimeOffset.UtcNow.AddDays(RegisterAdminUseCase.InvitationDays);
        // The mail goes out before CommitAsync, so a failing send leaves nothing committed.
        await emailSender.SendUserInvitationAsync(_plan.User.Email, _plan.User.Name,
            $"{configuration["Settings:FrontendBaseUrl"]}/convite?token={token}");
        // The send time is recorded only after the mail call has returned.
        _plan.InvitationSentAt = DateTime.UtcNow;
        repository.UpdatePlan(_plan);
        // The plan is staged for update and committed after the mail has been sent.
        await unityOfWork.CommitAsync();
        return _plan.MapToResponseOnboardingPlan();
    }
}
