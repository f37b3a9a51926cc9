namespace Belnero.Backend.GeneratedMappings;

using global::Belnero.Backend.Domain.Entities;
using global::Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public static class OnboardingTaskToResponseOnboardingTaskMappingExtensions_172722EF
{
    /// <summary>Applies values from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingTask"/> onto an existing instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingTask"/>.</summary>
    public static void ApplyFromOnboardingTask(this global::Belnero.Shared.Response.User.ResponseOnboardingTask target, global::Belnero.Backend.Domain.Entities.OnboardingTask source)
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
        target.Title = source.Title;
        target.Description = source.Description;
        target.Status = source.Status;
        target.DueDate = source.DueDate;
        target.CompletedAt = source.CompletedAt;
    }

    /// <summary>Creates a new instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingTask"/> and populates it from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingTask"/>.</summary>
    public static global::Belnero.Shared.Response.User.ResponseOnboardingTask MapToResponseOnboardingTask(this global::Belnero.Backend.Domain.Entities.OnboardingTask source)
    {
        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        var target = new global::Belnero.Shared.Response.User.ResponseOnboardingTask();
        ApplyFromOnboardingTask(target, source);
        return target;
    }
}
