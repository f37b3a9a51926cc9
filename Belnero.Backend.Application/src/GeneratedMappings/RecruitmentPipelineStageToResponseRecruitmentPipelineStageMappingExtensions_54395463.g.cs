namespace Belnero.Backend.GeneratedMappings;

using global::Belnero.Backend.Domain.Entities;
using global::Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public static class RecruitmentPipelineStageToResponseRecruitmentPipelineStageMappingExtensions_54395463
{
    /// <summary>Applies values from <see cref="global::Belnero.Backend.Domain.Entities.RecruitmentPipelineStage"/> onto an existing instance of <see cref="global::Belnero.Shared.Response.User.ResponseRecruitmentPipelineStage"/>.</summary>
    public static void ApplyFromRecruitmentPipelineStage(this global::Belnero.Shared.Response.User.ResponseRecruitmentPipelineStage target, global::Belnero.Backend.Domain.Entities.RecruitmentPipelineStage source)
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
        target.Name = source.Name;
        target.Order = source.Order;
        target.StageType = source.StageType;
        target.IsFinal = source.IsFinal;
    }

    /// <summary>Creates a new instance of <see cref="global::Belnero.Shared.Response.User.ResponseRecruitmentPipelineStage"/> and populates it from <see cref="global::Belnero.Backend.Domain.Entities.RecruitmentPipelineStage"/>.</summary>
    public static global::Belnero.Shared.Response.User.ResponseRecruitmentPipelineStage MapToResponseRecruitmentPipelineStage(this global::Belnero.Backend.Domain.Entities.RecruitmentPipelineStage source)
    {
        if (source == null)
        {
            throw new global::System.ArgumentNullException(nameof(source));
        }

        var target = new global::Belnero.Shared.Response.User.ResponseRecruitmentPipelineStage();
        ApplyFromRecruitmentPipelineStage(target, source);
        return target;
    }
}
