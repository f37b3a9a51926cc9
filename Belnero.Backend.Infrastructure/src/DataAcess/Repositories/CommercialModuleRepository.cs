/*
 * Reads and writes company module subscriptions through an Entity Framework Core context.
 * ListForCompanyAsync loads active modules together with their menus, dependencies, roles and only
 * the given company's subscriptions, while ExistsAsync and IsCompanySubscribedAsync answer yes/no
 * checks. The two write methods only change tracked entities and add new ones to the context. None
 * of them calls SaveChanges, so the caller must save afterwards for the changes to persist.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.CommercialModules;
using Belnero.Shared.Request.CommercialModules;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class CommercialModuleRepository : ICommercialModuleRepository
{
    private readonly PartnerWordDbContext _dbContext;

    public CommercialModuleRepository(PartnerWordDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// AsSplitQuery runs each Include as its own SQL query instead of one large join. The filtered
    /// Include keeps CompanySubscriptions to rows for companyId, so no other company's
    /// subscriptions are loaded. Results are ordered by DisplayOrder, then by Name.
    /// </summary>
    public async Task<IReadOnlyList<CommercialModule>> ListForCompanyAsync(long companyId, CancellationToken ct = default)
    {
        return await _dbContext.Set<CommercialModule>()
            .AsNoTracking()
            .AsSplitQuery()
            .Include(module => module.ModuleMenus)
            .Include(module => module.Dependencies)
            .Include(module => module.ModuleRoles)
            .ThenInclude(moduleRole => moduleRole.Role)
            .Include(module => module.CompanySubscriptions.Where(subscription => subscription.CompanyId == companyId))
            .Where(module => module.Active)
            .OrderBy(module => module.DisplayOrder)
            .ThenBy(module => module.Name)
            .ToListAsync(ct);
    }

    public async Task<bool> ExistsAsync(long moduleId, CancellationToken ct = default)
        => await _dbContext.Set<CommercialModule>()
            .AsNoTracking()
            .AnyAsync(module => module.Id == moduleId && module.Active, ct);

    /// <summary>
    /// An empty code list counts as subscribed, so a requirement with no codes always passes.
    /// Otherwise the result is true if any one code has a subscription that is active, has status
    /// "Active" and belongs to an active module. For example, codes {A, B} with only B subscribed
    /// returns true.
    /// </summary>
    public async Task<bool> IsCompanySubscribedAsync(long companyId, IReadOnlyCollection<string> moduleCodes, CancellationToken ct = default)
    {
        if (moduleCodes.Count == 0)
        {
            return true;
        }

        return await _dbContext.Set<CompanyModuleSubscription>()
            .AsNoTracking()
            .AnyAsync(subscription =>
                subscription.CompanyId == companyId
                && subscription.Active
                && subscription.Status == "Active"
                && moduleCodes.Contains(subscription.Module.Code)
                && subscription.Module.Active, ct);
    }

    public async Task UpsertCompanySubscriptionAsync(long companyId, RequestCompanyModuleSubscription request, CancellationToken ct = default)
    {
        // This query is tracked because it has no AsNoTracking, so the field assignments below are
        // written when the caller saves.
        var subscription = await _dbContext.Set<CompanyModuleSubscription>()
            .FirstOrDefaultAsync(item => item.CompanyId == companyId && item.ModuleId == request.ModuleId, ct);

        if (subscription is null)
        {
            subscription = new CompanyModuleSubscription
            {
                CompanyId = companyId,
                ModuleId = request.ModuleId
            };

            await _dbContext.Set<CompanyModuleSubscription>().AddAsync(subscription, ct);
        }

        // Blank text falls back to defaults: status becomes "Active" and currency becomes "BRL".
        // Non-blank currency is trimmed and upper-cased, so " usd " becomes "USD". A missing
        // StartsAt becomes the current UTC time on every upsert, including for rows that already
        // exist.
        subscription.Status = string.IsNullOrWhiteSpace(request.Status) ? "Active" : request.Status.Trim();
        subscription.StartsAt = request.StartsAt ?? DateTimeOffset.UtcNow;
        subscription.EndsAt = request.EndsAt;
        subscription.BillingCycle = string.IsNullOrWhiteSpace(request.BillingCycle) ? null : request.BillingCycle.Trim();
        subscription.Price = request.Price;
        subscription.Currency = string.IsNullOrWhiteSpace(request.Currency) ? "BRL" : request.Currency.Trim().ToUpperInvariant();
        subscription.ExternalReference = string.IsNullOrWhiteSpace(request.ExternalReference) ? null : request.ExternalReference.Trim();
        subscription.Notes = string.IsNullOrWhiteSpace(request.Notes) ? null : request.Notes.Trim();
        subscription.Active = request.Active;
    }

    /// <summary>
    /// Aligns the company's subscriptions with a selection of module ids. Each active module that
    /// is core or selected is enabled, and each unselected module that already has a row is
    /// cancelled. Unselected modules without a row get no row. Subscriptions to inactive modules
    /// are not loaded, so they are left unchanged.
    /// </summary>
    public async Task ApplyCompanySelectionAsync(
        long companyId,
        IReadOnlyCollection<long> selectedModuleIds,
        string billingCycle,
        string currency,
        string? externalReference,
        string? notes,
        CancellationToken ct = default)
    {
        var modules = await _dbContext.Set<CommercialModule>()
            .Where(module => module.Active)
            .ToListAsync(ct);
        var subscriptions = await _dbContext.Set<CompanyModuleSubscription>()
            .Where(subscription => subscription.CompanyId == companyId)
            .ToDictionaryAsync(subscription => subscription.ModuleId, ct);
        var selected = selectedModuleIds.ToHashSet();
        var now = DateTimeOffset.UtcNow;

        foreach (var module in modules)
        {
            var shouldEnable = module.IsCore || selected.Contains(module.Id);

            if (!subscriptions.TryGetValue(module.Id, out var subscription))
            {
                if (!shouldEnable)
                {
                    continue;
                }

                subscription = new CompanyModuleSubscription
                {
                    CompanyId = companyId,
                    ModuleId = module.Id,
                    StartsAt = now
                };

                await _dbContext.Set<CompanyModuleSubscription>().AddAsync(subscription, ct);
                subscriptions[module.Id] = subscription;
            }

            subscription.Status = shouldEnable ? "Active" : "Cancelled";
            subscription.Active = shouldEnable;
            // An existing subscription that is re-enabled keeps its original start date, and only
            // a default StartsAt is replaced with now. Cancelling sets EndsAt to now, and enabling
            // clears it.
            subscription.StartsAt = shouldEnable && subscription.StartsAt == default ? now : subscription.StartsAt;
            subscription.EndsAt = shouldEnable ? null : now;
            subscription.BillingCycle = billingCycle;
            // Price comes from the module catalog: the exact string "Annual" selects AnnualPrice,
            // and any other cycle selects MonthlyPrice. Cancelled rows also have their billing
            // cycle, price, currency, reference and notes overwritten.
            subscription.Price = billingCycle == "Annual" ? module.AnnualPrice : module.MonthlyPrice;
            subscription.Currency = currency;
            subscription.ExternalReference = string.IsNullOrWhiteSpace(externalReference) ? null : externalReference.Trim();
            subscription.Notes = string.IsNullOrWhiteSpace(notes) ? null : notes.Trim();
        }
    }
}
