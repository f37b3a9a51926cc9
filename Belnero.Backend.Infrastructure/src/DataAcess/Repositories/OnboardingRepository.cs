/*
 * Provides EF Core data access for six kinds of onboarding records: plans, checklist items,
 * document requests, tasks, policy acceptances and journey steps. Every read is limited to one
 * company and to rows whose Active flag is true. Each kind follows the same pattern. A list method
 * returns an untracked, sorted snapshot, and a get method returns a tracked entity or null. Add
 * and update methods only stage changes on the shared context. Nothing here calls SaveChanges, so
 * the caller must save that same context instance for any change to reach the database.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class OnboardingRepository : IOnboardingRepository
{
    /// <summary>
    /// This is the context that every add and update stages changes on. Those changes persist only
    /// when this exact instance is saved elsewhere.
    /// </summary>
    private readonly PartnerWordDbContext _dbContext;

    public OnboardingRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// The results are untracked, so editing them changes nothing on save. Split query loads the
    /// User and OwnerUser includes with separate SQL statements instead of one joined result. Plans
    /// come back with the newest admission date first.
    /// </summary>
    public async Task<IList<OnboardingPlan>> ListPlansAsync(long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingPlan>().AsNoTracking().AsSplitQuery()
            .Include(item => item.User)
            .Include(item => item.OwnerUser)
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderByDescending(item => item.AdmissionDate)
            .ToListAsync(ct);

    /// <summary>
    /// The plan is tracked so a caller can modify it and save. It must match the id, the company
    /// and the Active flag. A plan belonging to another company, or one that is inactive, yields
    /// null just like a missing id.
    /// </summary>
    public async Task<OnboardingPlan?> GetPlanAsync(long id, long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingPlan>().AsSplitQuery()
            .Include(item => item.User)
            .Include(item => item.OwnerUser)
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);

    /// <summary>
    /// This only marks the plan as Added in the context. No row is written until the context is
    /// saved.
    /// </summary>
    public async Task AddPlanAsync(OnboardingPlan plan, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingPlan>().AddAsync(plan, ct);

    /// <summary>
    /// Update marks the plan and every entity reachable from it, such as a loaded User or
    /// OwnerUser, for saving. This means all of their columns are written on the next save.
    /// </summary>
    public void UpdatePlan(OnboardingPlan plan)
        => _dbContext.Set<OnboardingPlan>().Update(plan);

    /// <summary>
    /// Items sort by due date, with the title as a tie-breaker when two items share a date.
    /// </summary>
    public async Task<IList<OnboardingChecklistItem>> ListChecklistAsync(long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingChecklistItem>().AsNoTracking()
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderBy(item => item.DueDate).ThenBy(item => item.Title)
            .ToListAsync(ct);

    /// <summary>
    /// Unlike the list, this lookup is tracked. It returns null when the id belongs to another
    /// company or the item is inactive.
    /// </summary>
    public async Task<OnboardingChecklistItem?> GetChecklistItemAsync(long id, long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingChecklistItem>()
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);

    public async Task AddChecklistItemAsync(OnboardingChecklistItem item, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingChecklistItem>().AddAsync(item, ct);

    public void UpdateChecklistItem(OnboardingChecklistItem item)
        => _dbContext.Set<OnboardingChecklistItem>().Update(item);

    /// <summary>
    /// Requests sort by due date, then by document name for equal dates.
    /// </summary>
    public async Task<IList<OnboardingDocumentRequest>> ListDocumentsAsync(long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingDocumentRequest>().AsNoTracking()
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderBy(item => item.DueDate).ThenBy(item => item.DocumentName)
            .ToListAsync(ct);

    public async Task<OnboardingDocumentRequest?> GetDocumentRequestAsync(long id, long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingDocumentRequest>()
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);

    public async Task AddDocumentRequestAsync(OnboardingDocumentRequest item, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingDocumentRequest>().AddAsync(item, ct);

    public void UpdateDocumentRequest(OnboardingDocumentRequest item)
        => _dbContext.Set<OnboardingDocumentRequest>().Update(item);

    /// <summary>
    /// Each task carries its ResponsibleUser, loaded by a separate split query. Tasks sort by due
    /// date, then by title.
    /// </summary>
    public async Task<IList<OnboardingTask>> ListTasksAsync(long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingTask>().AsNoTracking().AsSplitQuery()
            .Include(item => item.ResponsibleUser)
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderBy(item => item.DueDate).ThenBy(item => item.Title)
            .ToListAsync(ct);

    public async Task<OnboardingTask?> GetTaskAsync(long id, long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingTask>().AsSplitQuery()
            .Include(item => item.ResponsibleUser)
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);

    public async Task AddTaskAsync(OnboardingTask item, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingTask>().AddAsync(item, ct);

    public void UpdateTask(OnboardingTask item)
        => _dbContext.Set<OnboardingTask>().Update(item);

    /// <summary>
    /// Policies sort only by policy name, so rows with equal names have no guaranteed order.
    /// </summary>
    public async Task<IList<OnboardingPolicyAcceptance>> ListPoliciesAsync(long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingPolicyAcceptance>().AsNoTracking()
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderBy(item => item.PolicyName)
            .ToListAsync(ct);

    public async Task<OnboardingPolicyAcceptance?> GetPolicyAsync(long id, long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingPolicyAcceptance>()
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);

    public async Task AddPolicyAsync(OnboardingPolicyAcceptance item, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingPolicyAcceptance>().AddAsync(item, ct);

    public void UpdatePolicy(OnboardingPolicyAcceptance item)
        => _dbContext.Set<OnboardingPolicyAcceptance>().Update(item);

    /// <summary>
    /// Steps sort by DayNumber first, so every day 1 step precedes any day 5 step. Steps on the
    /// same day are ordered alphabetically by title.
    /// </summary>
    public async Task<IList<OnboardingJourneyStep>> ListJourneyAsync(long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingJourneyStep>().AsNoTracking()
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderBy(item => item.DayNumber).ThenBy(item => item.Title)
            .ToListAsync(ct);

    public async Task<OnboardingJourneyStep?> GetJourneyStepAsync(long id, long companyId, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingJourneyStep>()
            .FirstOrDefaultAsync(item => item.Id == id && item.CompanyId == companyId && item.Active, ct);

    public async Task AddJourneyStepAsync(OnboardingJourneyStep item, CancellationToken ct = default)
        => await _dbContext.Set<OnboardingJourneyStep>().AddAsync(item, ct);

    /// <summary>
    /// As with the other update methods, the step is only marked modified. Saving is left to the
    /// caller.
    /// </summary>
    public void UpdateJourneyStep(OnboardingJourneyStep item)
        => _dbContext.Set<OnboardingJourneyStep>().Update(item);
}
