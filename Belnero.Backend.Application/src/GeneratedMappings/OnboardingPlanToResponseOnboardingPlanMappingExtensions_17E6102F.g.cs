namespace Belnero.Backend.GeneratedMappings;

using global::Belnero.Backend.Domain.Entities;
using global::Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public static class OnboardingPlanToResponseOnboardingPlanMappingExtensions_17E6102F
{
    /// <summary>Applies values from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingPlan"/> onto an existing instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingPlan"/>.</summary>
    public static void ApplyFromOnboardingPlan(this global::Belnero.Shared.Response.User.ResponseOnboardingPlan target, global::Belnero.Backend.Domain.Entities.OnboardingPlan source)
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
        target.UserId = source.UserId;
        target.Status = source.Status;
        target.AdmissionDate = source.AdmissionDate;
        target.InvitationSentAt = source.InvitationSentAt;
        target.CompletedAt = source.CompletedAt;
        target.Notes = source.Notes;
    }

    /// <summary>Creates a new instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingPlan"/> and populates it from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingPlan"/>.</summary>
    public static global::Belnero.Shared.Response.User.ResponseOnboardingPlan MapToResponseOnboardingPlan(this global::Belnero.Backend.Domain.Entities.OnboardingPlan source)
    {
        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        var target = new global::Belnero.Shared.Response.User.ResponseOnboardingPlan();
        ApplyFromOnboardingPlan(target, source);
        return target;
    }
}
