/*
 * Converts each recruitment entity to its response type by calling the generated mapping
 * extensions. All overloads share the name Map, so callers can pass RecruitmentMapper.Map as a
 * method group to Select and let the element type pick the overload.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

internal static class RecruitmentMapper
{
    /// <summary>
    /// Each overload is a plain pass-through to the generated mapping and adds no fields of its
    /// own.
    /// </summary>
    public static ResponseRecruitmentJobOpening Map(RecruitmentJobOpening item) => item.MapToResponseRecruitmentJobOpening();

    public static ResponseRecruitmentPipelineStage Map(RecruitmentPipelineStage item) => item.MapToResponseRecruitmentPipelineStage();

    public static ResponseRecruitmentCandidate Map(RecruitmentCandidate item) => item.MapToResponseRecruitmentCandidate();

    public static ResponseRecruitmentInterview Map(RecruitmentInterview item) => item.MapToResponseRecruitmentInterview();

    public static ResponseRecruitmentEvaluation Map(RecruitmentEvaluation item) => item.MapToResponseRecruitmentEvaluation();

    public static ResponseRecruitmentOffer Map(RecruitmentOffer item) => item.MapToResponseRecruitmentOffer();
}
