namespace Belnero.Backend.GeneratedMappings;

using global::Belnero.Backend.Domain.Entities;
using global::Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public static class OnboardingPolicyAcceptanceToResponseOnboardingPolicyAcceptanceMappingExtensions_E2EBB44F
{
    /// <summary>Applies values from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingPolicyAcceptance"/> onto an existing instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingPolicyAcceptance"/>.</summary>
    public static void ApplyFromOnboardingPolicyAcceptance(this global::Belnero.Shared.Response.User.ResponseOnboardingPolicyAcceptance target, global::Belnero.Backend.Domain.Entities.OnboardingPolicyAcceptance source)
    {
        if (target == null)
        {
            throw new global::System.ArgumentNullException(nameof(target));
        }

        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        target.Id = source.Id;
        target.PlanId = source.PlanId;
        target.PolicyName = source.PolicyName;
        target.PolicyUrl = source.PolicyUrl;
        target.Status = source.Status;
        target.AcceptedAt = source.AcceptedAt;
        target.Notes = source.Notes;
    }

    /// <summary>Creates a new instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingPolicyAcceptance"/> and populates it from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingPolicyAcceptance"/>.</summary>
    public static global::Belnero.Shared.Response.User.ResponseOnboardingPolicyAcceptance MapToResponseOnboardingPolicyAcceptance(this global::Belnero.Backend.Domain.Entities.OnboardingPolicyAcceptance source)
    {
        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        var target = new global::Belnero.Shared.Response.User.ResponseOnboardingPolicyAcceptance();
        ApplyFromOnboardingPolicyAcceptance(target, source);
        return target;
    }
}
