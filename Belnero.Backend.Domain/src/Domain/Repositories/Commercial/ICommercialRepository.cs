/*
 * Declares storage for commercial customers, contacts, opportunities and service orders. All four
 * kinds share the same four operations: list by company id, get by record id plus company id, add
 * asynchronously, and update synchronously.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Commercial;

public interface ICommercialRepository
{
    // Customers
    Task<IList<CommercialCustomer>> ListCustomersAsync(long companyId, CancellationToken ct = default);
    /// <summary>
    /// Takes both the record id and the company id; a null result means nothing was found for that
    /// pair.
    /// </summary>
    Task<CommercialCustomer?> GetCustomerAsync(long id, long companyId, CancellationToken ct = default);
    Task AddCustomerAsync(CommercialCustomer customer, CancellationToken ct = default);
    /// <summary>
    /// Update is synchronous and returns nothing, unlike the async Add, and this interface declares
    /// no save or commit member.
    /// </summary>
    void UpdateCustomer(CommercialCustomer customer);

    // Contacts
    Task<IList<CommercialContact>> ListContactsAsync(long companyId, CancellationToken ct = default);
    /// <summary>
    /// Like GetCustomerAsync, this takes the company id alongside the contact id and may return
    /// null.
    /// </summary>
    Task<CommercialContact?> GetContactAsync(long id, long companyId, CancellationToken ct = default);
    Task AddContactAsync(CommercialContact contact, CancellationToken ct = default);
    void UpdateContact(CommercialContact contact);

    // Opportunities
    Task<IList<CommercialOpportunity>> ListOpportunitiesAsync(long companyId, CancellationToken ct = default);
    Task<CommercialOpportunity?> GetOpportunityAsync(long id, long companyId, CancellationToken ct = default);
    Task AddOpportunityAsync(CommercialOpportunity opportunity, CancellationToken ct = default);
    void UpdateOpportunity(CommercialOpportunity opportunity);

    // Service Orders
    Task<IList<CommercialServiceOrder>> ListServiceOrdersAsync(long companyId, CancellationToken ct = default);
    Task<CommercialServiceOrder?> GetServiceOrderAsync(long id, long companyId, CancellationToken ct = default);
    Task AddServiceOrderAsync(CommercialServiceOrder serviceOrder, CancellationToken ct = default);
    void UpdateServiceOrder(CommercialServiceOrder serviceOrder);
}
