namespace Belnero.Backend.GeneratedMappings;

using global::Belnero.Backend.Domain.Entities;
using global::Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public static class RecruitmentInterviewToResponseRecruitmentInterviewMappingExtensions_507C46DD
{
    /// <summary>Applies values from <see cref="global::Belnero.Backend.Domain.Entities.RecruitmentInterview"/> onto an existing instance of <see cref="global::Belnero.Shared.Response.User.ResponseRecruitmentInterview"/>.</summary>
    public static void ApplyFromRecruitmentInterview(this global::Belnero.Shared.Response.User.ResponseRecruitmentInterview target, global::Belnero.Backend.Domain.Entities.RecruitmentInterview source)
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
        target.InterviewType = source.InterviewType;
        target.ScheduledAt = source.ScheduledAt;
        target.DurationMinutes = source.DurationMinutes;
        target.Status = source.Status;
        target.LocationOrLink = source.LocationOrLink;
        target.Notes = source.Notes;
    }

    /// <summary>Creates a new instance of <see cref="global::Belnero.Shared.Response.User.ResponseRecruitmentInterview"/> and populates it from <see cref="global::Belnero.Backend.Domain.Entities.RecruitmentInterview"/>.</summary>
    public static global::Belnero.Shared.Response.User.ResponseRecruitmentInterview MapToResponseRecruitmentInterview(this global::Belnero.Backend.Domain.Entities.RecruitmentInterview source)
    {
        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        var target = new global::Belnero.Shared.Response.User.ResponseRecruitmentInterview();
        ApplyFromRecruitmentInterview(target, source);
        return target;
    }
}
