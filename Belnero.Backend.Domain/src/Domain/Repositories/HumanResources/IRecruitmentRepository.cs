/*
 * Declares company-scoped persistence for recruitment: job openings, pipeline stages, candidates,
 * interviews, evaluations and offers. Each kind follows one pattern: list by company, get by id
 * and company, async add and synchronous update. Offers add one extra lookup by candidate. Every
 * read needs the company id, so callers pass the company they act for with each record id.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.HumanResources;

public interface IRecruitmentRepository
{
    Task<IList<RecruitmentJobOpening>> ListJobOpeningsAsync(long companyId, CancellationToken ct = default);
    /// <summary>
    /// This Get is declared non-nullable, like the other id-based Gets, so this contract does not
    /// signal a missing opening with null.
    /// </summary>
    Task<RecruitmentJobOpening> GetJobOpeningAsync(long id, long companyId, CancellationToken ct = default);
    Task AddJobOpeningAsync(RecruitmentJobOpening jobOpening, CancellationToken ct = default);
    void UpdateJobOpening(RecruitmentJobOpening jobOpening);

    Task<IList<RecruitmentPipelineStage>> ListPipelineStagesAsync(long companyId, CancellationToken ct = default);
    Task<RecruitmentPipelineStage> GetPipelineStageAsync(long id, long companyId, CancellationToken ct = default);
    Task AddPipelineStageAsync(RecruitmentPipelineStage stage, CancellationToken ct = default);
    void UpdatePipelineStage(RecruitmentPipelineStage stage);

    Task<IList<RecruitmentCandidate>> ListCandidatesAsync(long companyId, CancellationToken ct = default);
    Task<RecruitmentCandidate> GetCandidateAsync(long id, long companyId, CancellationToken ct = default);
    Task AddCandidateAsync(RecruitmentCandidate candidate, CancellationToken ct = default);
    void UpdateCandidate(RecruitmentCandidate candidate);

    Task<IList<RecruitmentInterview>> ListInterviewsAsync(long companyId, CancellationToken ct = default);
    Task<RecruitmentInterview> GetInterviewAsync(long id, long companyId, CancellationToken ct = default);
    Task AddInterviewAsync(RecruitmentInterview interview, CancellationToken ct = default);
    void UpdateInterview(RecruitmentInterview interview);

    Task<IList<RecruitmentEvaluation>> ListEvaluationsAsync(long companyId, CancellationToken ct = default);
    Task<RecruitmentEvaluation> GetEvaluationAsync(long id, long companyId, CancellationToken ct = default);
    Task AddEvaluationAsync(RecruitmentEvaluation evaluation, CancellationToken ct = default);
    void UpdateEvaluation(RecruitmentEvaluation evaluation);

    Task<IList<RecruitmentOffer>> ListOffersAsync(long companyId, CancellationToken ct = default);
    Task<RecruitmentOffer> GetOfferAsync(long id, long companyId, CancellationToken ct = default);
    /// <summary>
    /// This is the only nullable Get here, so callers can test whether the candidate has an
    /// accepted offer in the company. Unlike the other Gets, it keys on candidate id, not offer id.
    /// </summary>
    Task<RecruitmentOffer?> GetAcceptedOfferByCandidateAsync(long candidateId, long companyId, CancellationToken ct = default);
    Task AddOfferAsync(RecruitmentOffer offer, CancellationToken ct = default);
    /// <summary>
    /// As with every Update in this interface, the call is synchronous and takes no cancellation
    /// token.
    /// </summary>
    void UpdateOffer(RecruitmentOffer offer);
}
