namespace Belnero.Backend.GeneratedMappings;

using global::Belnero.Backend.Domain.Entities;
using global::Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public static class RecruitmentCandidateToResponseRecruitmentCandidateMappingExtensions_65BA0E3D
{
    /// <summary>Applies values from <see cref="global::Belnero.Backend.Domain.Entities.RecruitmentCandidate"/> onto an existing instance of <see cref="global::Belnero.Shared.Response.User.ResponseRecruitmentCandidate"/>.</summary>
    public static void ApplyFromRecruitmentCandidate(this global::Belnero.Shared.Response.User.ResponseRecruitmentCandidate target, global::Belnero.Backend.Domain.Entities.RecruitmentCandidate source)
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
        target.JobOpeningId = source.JobOpeningId;
        target.CurrentStageId = source.CurrentStageId;
        target.Name = source.Name;
        target.Email = source.Email;
        target.Phone = source.Phone;
        target.Source = source.Source;
        target.Status = source.Status;
        target.ExpectedSalary = source.ExpectedSalary;
        target.AvailableFrom = source.AvailableFrom;
        target.ResumeUrl = source.ResumeUrl;
        target.LinkedinUrl = source.LinkedinUrl;
        target.PortfolioUrl = source.PortfolioUrl;
        target.Notes = source.Notes;
        target.ConvertedAt = source.ConvertedAt;
    }

    /// <summary>Creates a new instance of <see cref="global::Belnero.Shared.Response.User.ResponseRecruitmentCandidate"/> and populates it from <see cref="global::Belnero.Backend.Domain.Entities.RecruitmentCandidate"/>.</summary>
    public static global::Belnero.Shared.Response.User.ResponseRecruitmentCandidate MapToResponseRecruitmentCandidate(this global::Belnero.Backend.Domain.Entities.RecruitmentCandidate source)
    {
        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        var target = new global::Belnero.Shared.Response.User.ResponseRecruitmentCandidate();
        ApplyFromRecruitmentCandidate(target, source);
        return target;
    }
}
