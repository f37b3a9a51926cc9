namespace Belnero.Backend.GeneratedMappings;

using global::Belnero.Backend.Domain.Entities;
using global::Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public static class RecruitmentOfferToResponseRecruitmentOfferMappingExtensions_2CD52D5B
{
    /// <summary>Applies values from <see cref="global::Belnero.Backend.Domain.Entities.RecruitmentOffer"/> onto an existing instance of <see cref="global::Belnero.Shared.Response.User.ResponseRecruitmentOffer"/>.</summary>
    public static void ApplyFromRecruitmentOffer(this global::Belnero.Shared.Response.User.ResponseRecruitmentOffer target, global::Belnero.Backend.Domain.Entities.RecruitmentOffer source)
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
        target.CandidateId = source.CandidateId;
        target.JobId = source.JobId;
        target.Salary = source.Salary;
        target.StartDate = source.StartDate;
        target.ContractType = source.ContractType;
        target.Status = source.Status;
        target.SentAt = source.SentAt;
        target.AcceptedAt = source.AcceptedAt;
        target.ExpiresAt = source.ExpiresAt;
        target.Notes = source.Notes;
    }

    /// <summary>Creates a new instance of <see cref="global::Belnero.Shared.Response.User.ResponseRecruitmentOffer"/> and populates it from <see cref="global::Belnero.Backend.Domain.Entities.RecruitmentOffer"/>.</summary>
    public static global::Belnero.Shared.Response.User.ResponseRecruitmentOffer MapToResponseRecruitmentOffer(this global::Belnero.Backend.Domain.Entities.RecruitmentOffer source)
    {
        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        var target = new global::Belnero.Shared.Response.User.ResponseRecruitmentOffer();
        ApplyFromRecruitmentOffer(target, source);
        return target;
    }
}
