namespace Belnero.Backend.GeneratedMappings;

using global::Belnero.Backend.Domain.Entities;
using global::Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public static class OnboardingChecklistItemToResponseOnboardingChecklistItemMappingExtensions_8D8C22C5
{
    /// <summary>Applies values from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingChecklistItem"/> onto an existing instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingChecklistItem"/>.</summary>
    public static void ApplyFromOnboardingChecklistItem(this global::Belnero.Shared.Response.User.ResponseOnboardingChecklistItem target, global::Belnero.Backend.Domain.Entities.OnboardingChecklistItem source)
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
        target.Category = source.Category;
        target.Status = source.Status;
        target.DueDate = source.DueDate;
        target.CompletedAt = source.CompletedAt;
        target.Notes = source.Notes;
    }

    /// <summary>Creates a new instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingChecklistItem"/> and populates it from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingChecklistItem"/>.</summary>
    public static global::Belnero.Shared.Response.User.ResponseOnboardingChecklistItem MapToResponseOnboardingChecklistItem(this global::Belnero.Backend.Domain.Entities.OnboardingChecklistItem source)
    {
        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        var target = new global::Belnero.Shared.Response.User.ResponseOnboardingChecklistItem();
        ApplyFromOnboardingChecklistItem(target, source);
        return target;
    }
}
