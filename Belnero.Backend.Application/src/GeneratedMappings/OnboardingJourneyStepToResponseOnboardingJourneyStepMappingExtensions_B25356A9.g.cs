namespace Belnero.Backend.GeneratedMappings;

using global::Belnero.Backend.Domain.Entities;
using global::Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public static class OnboardingJourneyStepToResponseOnboardingJourneyStepMappingExtensions_B25356A9
{
    /// <summary>Applies values from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingJourneyStep"/> onto an existing instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingJourneyStep"/>.</summary>
    public static void ApplyFromOnboardingJourneyStep(this global::Belnero.Shared.Response.User.ResponseOnboardingJourneyStep target, global::Belnero.Backend.Domain.Entities.OnboardingJourneyStep source)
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
        target.DayNumber = source.DayNumber;
        target.Title = source.Title;
        target.Description = source.Description;
        target.Status = source.Status;
        target.ScheduledDate = source.ScheduledDate;
        target.CompletedAt = source.CompletedAt;
    }

    /// <summary>Creates a new instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingJourneyStep"/> and populates it from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingJourneyStep"/>.</summary>
    public static global::Belnero.Shared.Response.User.ResponseOnboardingJourneyStep MapToResponseOnboardingJourneyStep(this global::Belnero.Backend.Domain.Entities.OnboardingJourneyStep source)
    {
        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        var target = new global::Belnero.Shared.Response.User.ResponseOnboardingJourneyStep();
        ApplyFromOnboardingJourneyStep(target, source);
        return target;
    }
}
