/*
 * Reads and stages workshop records through an Entity Framework Core context, scoping nearly every
 * query to one company and to rows flagged Active. List methods return untracked snapshots ordered
 * for display, while single-record lookups return tracked entities whose edits the context can
 * later save. Quote reads share one query builder that also loads related records. AddAsync only
 * stages inserts, while ClearDefaultPriceTablesAsync writes straight to the database.
 */
using Dapper;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Workshop;
using Microsoft.EntityFrameworkCore;
using Npgsql;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class WorkshopRepository : IWorkshopRepository
{
    /// <summary>
    /// Tracked results and added entities stay pending in this one context until the caller saves
    /// it.
    /// </summary>
    private readonly PartnerWordDbContext _db;

    public WorkshopRepository(PartnerWordDbContext db)
    {
        _db = db;
    }

    /// <summary>
    /// Returns null when the company has no active settings row; with no ordering, which of several
    /// active rows comes back is not fixed.
    /// </summary>
    public Task<WorkshopCostSettings?> GetSettingsAsync(long companyId, CancellationToken ct = default)
        => _db.Set<WorkshopCostSettings>()
            .FirstOrDefaultAsync(x => x.CompanyId == companyId && x.Active, ct);

    /// <summary>
    /// Sorting IsDefault descending puts the default table (true) first, so a default named "Z"
    /// precedes "A"; the rest follow by name.
    /// </summary>
    public async Task<IList<WorkshopPriceTable>> ListPriceTablesAsync(long companyId, CancellationToken ct = default)
        => await _db.Set<WorkshopPriceTable>()
            .AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.Active)
            .OrderByDescending(x => x.IsDefault)
            .ThenBy(x => x.Name)
            .ToListAsync(ct);

    public Task<WorkshopPriceTable?> GetPriceTableAsync(long id, long companyId, CancellationToken ct = default)
        => _db.Set<WorkshopPriceTable>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task<IList<WorkshopCustomer>> ListCustomersAsync(long companyId, CancellationToken ct = default)
        => await _db.Set<WorkshopCustomer>()
            .AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.Active)
            .OrderBy(x => x.Name)
            .ToListAsync(ct);

    public Task<WorkshopCustomer?> GetCustomerAsync(long id, long companyId, CancellationToken ct = default)
        => _db.Set<WorkshopCustomer>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task<IList<WorkshopVehicle>> ListVehiclesAsync(long companyId, CancellationToken ct = default)
        => await _db.Set<WorkshopVehicle>()
            .AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.Active)
            .OrderBy(x => x.Plate)
            .ToListAsync(ct);

    public Task<WorkshopVehicle?> GetVehicleAsync(long id, long companyId, CancellationToken ct = default)
        => _db.Set<WorkshopVehicle>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task<IList<WorkshopMechanic>> ListMechanicsAsync(long companyId, CancellationToken ct = default)
        => await _db.Set<WorkshopMechanic>()
            .AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.Active)
            .OrderBy(x => x.Name)
            .ToListAsync(ct);

    public Task<WorkshopMechanic?> GetMechanicAsync(long id, long companyId, CancellationToken ct = default)
        => _db.Set<WorkshopMechanic>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task<IList<WorkshopService>> ListServicesAsync(long companyId, CancellationToken ct = default)
        => await _db.Set<WorkshopService>()
            .AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.Active)
            .OrderBy(x => x.Segment)
            .ThenBy(x => x.Category)
            .ThenBy(x => x.Name)
            .ToListAsync(ct);

    public Task<WorkshopService?> GetServiceAsync(long id, long companyId, CancellationToken ct = default)
        => _db.Set<WorkshopService>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public Task<WorkshopService?> GetServiceByCodeAsync(string code, long companyId, CancellationToken ct = default)
        => _db.Set<WorkshopService>().FirstOrDefaultAsync(x => x.Code == code && x.CompanyId == companyId && x.Active, ct);

    /// <summary>
    /// Newest IssuedAt first; Id descending orders quotes issued at the same instant.
    /// </summary>
    public async Task<IList<WorkshopQuote>> ListQuotesAsync(long companyId, CancellationToken ct = default)
        => await QuoteQuery()
            .AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.Active)
            .OrderByDescending(x => x.IssuedAt)
            .ThenByDescending(x => x.Id)
            .ToListAsync(ct);

    public Task<WorkshopQuote?> GetQuoteAsync(long id, long companyId, CancellationToken ct = default)
        => QuoteQuery().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    /// <summary>
    /// Takes no companyId, so the approval token alone selects the quote, provided it is active.
    /// </summary>
    public Task<WorkshopQuote?> GetQuoteByTokenAsync(Guid token, CancellationToken ct = default)
        => QuoteQuery().FirstOrDefaultAsync(x => x.ApprovalToken == token && x.Active, ct);

    /// <summary>
    /// ExecuteUpdateAsync sends one UPDATE immediately, without SaveChanges and bypassing the
    /// change tracker, so price tables already loaded here keep their old IsDefault values. Rows of
    /// any Active state are cleared, except exceptId.
    /// </summary>
    public Task ClearDefaultPriceTablesAsync(long companyId, long exceptId, CancellationToken ct = default)
        => _db.Set<WorkshopPriceTable>()
            .Where(x => x.CompanyId == companyId && x.Id != exceptId && x.IsDefault)
            .ExecuteUpdateAsync(setters => setters.SetProperty(x => x.IsDefault, false), ct);

    /// <summary>
    /// Only marks the entity as Added; the INSERT runs when the caller saves the context.
    /// </summary>
    public async Task AddAsync<T>(T entity, CancellationToken ct = default) where T : BaseEntity
        => await _db.Set<T>().AddAsync(entity, ct);

    /// <summary>
    /// AsSplitQuery loads each Include with its own SQL query, so many lines do not repeat the
    /// quote's joined columns; the filtered Include fills Lines with active lines only.
    /// </summary>
    private IQueryable<WorkshopQuote> QuoteQuery()
        => _db.Set<WorkshopQuote>()
            .AsSplitQuery()
            .Include(x => x.Customer)
            .Include(x => x.Vehicle)
            .Include(x => x.Mechanic)
            .Include(x => x.PriceTable)
            .Include(x => x.Lines.Where(line => line.Active));
}
