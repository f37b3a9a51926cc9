namespace Belnero.Backend.GeneratedMappings;

using global::Belnero.Backend.Domain.Entities;
using global::Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public static class RecruitmentEvaluationToResponseRecruitmentEvaluationMappingExtensions_C756C569
{
    /// <summary>Applies values from <see cref="global::Belnero.Backend.Domain.Entities.RecruitmentEvaluation"/> onto an existing instance of <see cref="global::Belnero.Shared.Response.User.ResponseRecruitmentEvaluation"/>.</summary>
    public static void ApplyFromRecruitmentEvaluation(this global::Belnero.Shared.Response.User.ResponseRecruitmentEvaluation target, global::Belnero.Backend.Domain.Entities.RecruitmentEvaluation source)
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
        target.TechnicalScore = source.TechnicalScore;
        target.CultureScore = source.CultureScore;
        target.CommunicationScore = source.CommunicationScore;
        target.Recommendation = source.Recommendation;
        target.Strengths = source.Strengths;
        target.Risks = source.Risks;
        target.Comments = source.Comments;
    }

    /// <summary>Creates a new instance of <see cref="global::Belnero.Shared.Response.User.ResponseRecruitmentEvaluation"/> and populates it from <see cref="global::Belnero.Backend.Domain.Entities.RecruitmentEvaluation"/>.</summary>
    public static global::Belnero.Shared.Response.User.ResponseRecruitmentEvaluation MapToResponseRecruitmentEvaluation(this global::Belnero.Backend.Domain.Entities.RecruitmentEvaluation source)
    {
        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        var target = new global::Belnero.Shared.Response.User.ResponseRecruitmentEvaluation();
        ApplyFromRecruitmentEvaluation(target, source);
        return target;
    }
}
