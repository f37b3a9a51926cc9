/*
 * Reads and stages automation runs and their frames through an EF Core context. Every read returns
 * only active runs, and each run carries only its active frames. The company-scoped reads are
 * untracked. The update read is tracked and does not filter by company. The add and update methods
 * only stage changes in the context and never save them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Automations;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class AutomationRepository : IAutomationRepository
{
    private readonly PartnerWordDbContext _dbContext;

    public AutomationRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// Returns at most 50 runs for the company, newest StartedAt first. Runs with the same
    /// StartedAt are ordered by descending Id, so the cut at 50 stays stable.
    /// </summary>
    public async Task<IList<AutomationRun>> ListRunsAsync(long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<AutomationRun>()
            .AsNoTracking()
            .Include(item => item.Frames.Where(frame => frame.Active))
            .Where(item => item.CompanyId == companyId && item.Active)
            .OrderByDescending(item => item.StartedAt)
            .ThenByDescending(item => item.Id)
            .Take(50)
            .ToListAsync(ct);
    }

    public async Task<AutomationRun?> GetRunAsync(Guid runGuid, long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<AutomationRun>()
            .AsNoTracking()
            .Include(item => item.Frames.Where(frame => frame.Active))
            .FirstOrDefaultAsync(item => item.RunGuid == runGuid && item.CompanyId == companyId && item.Active, ct);
    }

    /// <summary>
    /// Unlike GetRunAsync, this read is tracked, so changes to the returned run and its loaded
    /// frames are detected when the context saves.
    /// </summary>
    public async Task<AutomationRun?> GetRunForUpdateAsync(Guid runGuid, CancellationToken ct = default)
    {
        return await _dbContext.Set<AutomationRun>()
            .Include(item => item.Frames.Where(frame => frame.Active))
            .FirstOrDefaultAsync(item => item.RunGuid == runGuid && item.Active, ct);
    }

    public async Task AddRunAsync(AutomationRun run, CancellationToken ct = default)
    {
        await _dbContext.Set<AutomationRun>().AddAsync(run, ct);
    }

    public void UpdateRun(AutomationRun run)
    {
        // Update marks the run and its reachable entities as modified, so it also suits runs that
        // this context does not track.
        _dbContext.Set<AutomationRun>().Update(run);
    }

    public async Task AddFrameAsync(AutomationRunFrame frame, CancellationToken ct = default)
    {
        await _dbContext.Set<AutomationRunFrame>().AddAsync(frame, ct);
    }
}
