/*
 * Reads and stages writes for recruitment job openings, pipeline stages, candidates, interviews,
 * evaluations and offers on the injected PartnerWordDbContext. Two private generic helpers hold
 * the shared rules. List builds an untracked query of one company's active rows, and Get finds one
 * tracked active row by id within a company. Each public method picks an entity type and adds its
 * own ordering or filter on top. Add and Update only stage changes until SaveChangesAsync runs on
 * the same context, as in UnityOfWork.CommitAsync.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class RecruitmentRepository(PartnerWordDbContext dbContext) : IRecruitmentRepository
{
    /// <summary>
    /// CompanyId is read by name through EF.Property, so the constraint only has to supply Id and
    /// Active. Every T used here must map a property called CompanyId, or EF cannot translate the
    /// query. Results are untracked, for reading only.
    /// </summary>
    private IQueryable<T> List<T>(long companyId) where T : BaseEntity
        => dbContext.Set<T>().AsNoTracking().Where(item => item.Active && EF.Property<long>(item, "CompanyId") == companyId);

    /// <summary>
    /// Tracked counterpart of List. It returns null when the id is unknown, inactive or owned by
    /// another company, and the returned entity can be edited and saved.
    /// </summary>
    private Task<T?> Get<T>(long id, long companyId, CancellationToken ct) where T : BaseEntity
        => dbContext.Set<T>().FirstOrDefaultAsync(item => item.Id == id && item.Active && EF.Property<long>(item, "CompanyId") == companyId, ct);

    public async Task<IList<RecruitmentJobOpening>> ListJobOpeningsAsync(long companyId, CancellationToken ct = default)
        => await List<RecruitmentJobOpening>(companyId).OrderByDescending(item => item.Id).ToListAsync(ct);

    public Task<RecruitmentJobOpening?> GetJobOpeningAsync(long id, long companyId, CancellationToken ct = default)
        => Get<RecruitmentJobOpening>(id, companyId, ct);

    public async Task AddJobOpeningAsync(RecruitmentJobOpening jobOpening, CancellationToken ct = default)
        => await dbContext.Set<RecruitmentJobOpening>().AddAsync(jobOpening, ct);

    public void UpdateJobOpening(RecruitmentJobOpening jobOpening) => dbContext.Set<RecruitmentJobOpening>().Update(jobOpening);

    /// <summary>
    /// Stages sort by Order, and Id breaks ties so stages that share an Order keep a stable
    /// sequence: Order 1 with ids 4 and 2 lists 2 first.
    /// </summary>
    public async Task<IList<RecruitmentPipelineStage>> ListPipelineStagesAsync(long companyId, CancellationToken ct = default)
        => await List<RecruitmentPipelineStage>(companyId).OrderBy(item => item.Order).ThenBy(item => item.Id).ToListAsync(ct);

    public Task<RecruitmentPipelineStage?> GetPipelineStageAsync(long id, long companyId, CancellationToken ct = default)
        => Get<RecruitmentPipelineStage>(id, companyId, ct);

    public async Task AddPipelineStageAsync(RecruitmentPipelineStage stage, CancellationToken ct = default)
        => await dbContext.Set<RecruitmentPipelineStage>().AddAsync(stage, ct);

    public void UpdatePipelineStage(RecruitmentPipelineStage stage) => dbContext.Set<RecruitmentPipelineStage>().Update(stage);

    public async Task<IList<RecruitmentCandidate>> ListCandidatesAsync(long companyId, CancellationToken ct = default)
        => await List<RecruitmentCandidate>(companyId).OrderByDescending(item => item.Id).ToListAsync(ct);

    public Task<RecruitmentCandidate?> GetCandidateAsync(long id, long companyId, CancellationToken ct = default)
        => Get<RecruitmentCandidate>(id, companyId, ct);

    public async Task AddCandidateAsync(RecruitmentCandidate candidate, CancellationToken ct = default)
        => await dbContext.Set<RecruitmentCandidate>().AddAsync(candidate, ct);

    public void UpdateCandidate(RecruitmentCandidate candidate) => dbContext.Set<RecruitmentCandidate>().Update(candidate);

    /// <summary>
    /// Sorted by earliest ScheduledAt, unlike the other lists in this class, which put the highest
    /// ids first.
    /// </summary>
    public async Task<IList<RecruitmentInterview>> ListInterviewsAsync(long companyId, CancellationToken ct = default)
        => await List<RecruitmentInterview>(companyId).OrderBy(item => item.ScheduledAt).ToListAsync(ct);

    public Task<RecruitmentInterview?> GetInterviewAsync(long id, long companyId, CancellationToken ct = default)
        => Get<RecruitmentInterview>(id, companyId, ct);

    public async Task AddInterviewAsync(RecruitmentInterview interview, CancellationToken ct = default)
        => await dbContext.Set<RecruitmentInterview>().AddAsync(interview, ct);

    public void UpdateInterview(RecruitmentInterview interview) => dbContext.Set<RecruitmentInterview>().Update(interview);

    public async Task<IList<RecruitmentEvaluation>> ListEvaluationsAsync(long companyId, CancellationToken ct = default)
        => await List<RecruitmentEvaluation>(companyId).OrderByDescending(item => item.Id).ToListAsync(ct);

    public Task<RecruitmentEvaluation?> GetEvaluationAsync(long id, long companyId, CancellationToken ct = default)
        => Get<RecruitmentEvaluation>(id, companyId, ct);

    public async Task AddEvaluationAsync(RecruitmentEvaluation evaluation, CancellationToken ct = default)
        => await dbContext.Set<RecruitmentEvaluation>().AddAsync(evaluation, ct);

    public void UpdateEvaluation(RecruitmentEvaluation evaluation) => dbContext.Set<RecruitmentEvaluation>().Update(evaluation);

    public async Task<IList<RecruitmentOffer>> ListOffersAsync(long companyId, CancellationToken ct = default)
        => await List<RecruitmentOffer>(companyId).OrderByDescending(item => item.Id).ToListAsync(ct);

    public Task<RecruitmentOffer?> GetOfferAsync(long id, long companyId, CancellationToken ct = default)
        => Get<RecruitmentOffer>(id, companyId, ct);

    /// <summary>
    /// Builds on List, so the returned offer is untracked, unlike GetOfferAsync, and editing it has
    /// no effect unless it is passed to UpdateOffer. Status must equal the literal Accepted. When a
    /// candidate has several accepted offers, the one with the latest AcceptedAt is returned, and
    /// null means there is none.
    /// </summary>
    public Task<RecruitmentOffer?> GetAcceptedOfferByCandidateAsync(long candidateId, long companyId, CancellationToken ct = default)
        => List<RecruitmentOffer>(companyId).Where(item => item.CandidateId == candidateId && item.Status == "Accepted")
            .OrderByDescending(item => item.AcceptedAt).FirstOrDefaultAsync(ct);

    public async Task AddOfferAsync(RecruitmentOffer offer, CancellationToken ct = default)
        => await dbContext.Set<RecruitmentOffer>().AddAsync(offer, ct);

    public void UpdateOffer(RecruitmentOffer offer) => dbContext.Set<RecruitmentOffer>().Update(offer);
}
