namespace Belnero.Backend.GeneratedMappings;

using global::Belnero.Backend.Domain.Entities;
using global::Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public static class OnboardingDocumentRequestToResponseOnboardingDocumentRequestMappingExtensions_B7D23B31
{
    /// <summary>Applies values from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingDocumentRequest"/> onto an existing instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingDocumentRequest"/>.</summary>
    public static void ApplyFromOnboardingDocumentRequest(this global::Belnero.Shared.Response.User.ResponseOnboardingDocumentRequest target, global::Belnero.Backend.Domain.Entities.OnboardingDocumentRequest source)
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
        target.DocumentName = source.DocumentName;
        target.Required = source.Required;
        target.Status = source.Status;
        target.DueDate = source.DueDate;
        target.ReceivedAt = source.ReceivedAt;
        target.FileUrl = source.FileUrl;
        target.Notes = source.Notes;
    }

    /// <summary>Creates a new instance of <see cref="global::Belnero.Shared.Response.User.ResponseOnboardingDocumentRequest"/> and populates it from <see cref="global::Belnero.Backend.Domain.Entities.OnboardingDocumentRequest"/>.</summary>
    public static global::Belnero.Shared.Response.User.ResponseOnboardingDocumentRequest MapToResponseOnboardingDocumentRequest(this global::Belnero.Backend.Domain.Entities.OnboardingDocumentRequest source)
    {
        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        var target = new global::Belnero.Shared.Response.User.ResponseOnboardingDocumentRequest();
        ApplyFromOnboardingDocumentRequest(target, source);
        return target;
    }
}
