/*
 * Reads and stages writes for commercial customers, contacts, opportunities and service orders on
 * one injected PartnerWordDbContext. Every query filters by company and by the Active flag, so
 * rows of another company, or deactivated rows, come back as null or are left out of lists. List
 * methods return untracked snapshots. Get methods return tracked entities whose edits are saved
 * with the context. Add and Update only stage changes; nothing reaches the database until
 * SaveChangesAsync runs on the same context instance, as UnityOfWork.CommitAsync does.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Commercial;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class CommercialRepository(PartnerWordDbContext dbContext) : ICommercialRepository
{
    private readonly PartnerWordDbContext _dbContext = dbContext;

    /// <summary>
    /// The result is untracked, so editing a returned customer changes nothing on save; load it
    /// through GetCustomerAsync to modify it. Customers with equal names have no defined relative
    /// order.
    /// </summary>
    public async Task<IList<CommercialCustomer>> ListCustomersAsync(long companyId, CancellationToken ct = default) =>
        await _dbContext.Set<CommercialCustomer>().AsNoTracking().Where(x => x.CompanyId == companyId && x.Active).OrderBy(x => x.Name).ToListAsync(ct);

    /// <summary>
    /// Tracked lookup that returns null when the id is unknown, belongs to another company or is
    /// inactive, so an id alone never reaches another company's row.
    /// </summary>
    public Task<CommercialCustomer?> GetCustomerAsync(long id, long companyId, CancellationToken ct = default) =>
        _dbContext.Set<CommercialCustomer>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task AddCustomerAsync(CommercialCustomer customer, CancellationToken ct = default) =>
        await _dbContext.Set<CommercialCustomer>().AddAsync(customer, ct);

    /// <summary>
    /// Update marks every property as modified, so a detached instance overwrites all mapped
    /// columns on the next save.
    /// </summary>
    public void UpdateCustomer(CommercialCustomer customer) => _dbContext.Set<CommercialCustomer>().Update(customer);

    public async Task<IList<CommercialContact>> ListContactsAsync(long companyId, CancellationToken ct = default) =>
        await _dbContext.Set<CommercialContact>().AsNoTracking().Where(x => x.CompanyId == companyId && x.Active).OrderBy(x => x.Name).ToListAsync(ct);

    public Task<CommercialContact?> GetContactAsync(long id, long companyId, CancellationToken ct = default) =>
        _dbContext.Set<CommercialContact>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task AddContactAsync(CommercialContact contact, CancellationToken ct = default) =>
        await _dbContext.Set<CommercialContact>().AddAsync(contact, ct);

    public void UpdateContact(CommercialContact contact) => _dbContext.Set<CommercialContact>().Update(contact);

    public async Task<IList<CommercialOpportunity>> ListOpportunitiesAsync(long companyId, CancellationToken ct = default) =>
        await _dbContext.Set<CommercialOpportunity>().AsNoTracking().Where(x => x.CompanyId == companyId && x.Active).OrderByDescending(x => x.Id).ToListAsync(ct);

    public Task<CommercialOpportunity?> GetOpportunityAsync(long id, long companyId, CancellationToken ct = default) =>
        _dbContext.Set<CommercialOpportunity>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task AddOpportunityAsync(CommercialOpportunity opportunity, CancellationToken ct = default) =>
        await _dbContext.Set<CommercialOpportunity>().AddAsync(opportunity, ct);

    public void UpdateOpportunity(CommercialOpportunity opportunity) => _dbContext.Set<CommercialOpportunity>().Update(opportunity);

    /// <summary>
    /// RequestedAt decides the order and ThenByDescending(Id) breaks ties: two orders with the same
    /// RequestedAt and ids 7 and 9 are listed as 9, then 7.
    /// </summary>
    public async Task<IList<CommercialServiceOrder>> ListServiceOrdersAsync(long companyId, CancellationToken ct = default) =>
        await _dbContext.Set<CommercialServiceOrder>().AsNoTracking().Where(x => x.CompanyId == companyId && x.Active).OrderByDescending(x => x.RequestedAt).ThenByDescending(x => x.Id).ToListAsync(ct);

    public Task<CommercialServiceOrder?> GetServiceOrderAsync(long id, long companyId, CancellationToken ct = default) =>
        _dbContext.Set<CommercialServiceOrder>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task AddServiceOrderAsync(CommercialServiceOrder serviceOrder, CancellationToken ct = default) =>
        await _dbContext.Set<CommercialServiceOrder>().AddAsync(serviceOrder, ct);

    public void UpdateServiceOrder(CommercialServiceOrder serviceOrder) => _dbContext.Set<CommercialServiceOrder>().Update(serviceOrder);
}
