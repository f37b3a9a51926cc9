/*
 * Company-scoped reads for workshop data: cost settings, price tables, customers, vehicles,
 * mechanics, services and quotes. Each is listed by company or fetched by id and company, with a
 * nullable result. Writes go through one generic AddAsync, plus a call that clears default price
 * tables.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Workshop;

public interface IWorkshopRepository
{
    Task<WorkshopCostSettings?> GetSettingsAsync(long companyId, CancellationToken ct = default);

    Task<IList<WorkshopPriceTable>> ListPriceTablesAsync(long companyId, CancellationToken ct = default);
    Task<WorkshopPriceTable?> GetPriceTableAsync(long id, long companyId, CancellationToken ct = default);

    Task<IList<WorkshopCustomer>> ListCustomersAsync(long companyId, CancellationToken ct = default);
    Task<WorkshopCustomer?> GetCustomerAsync(long id, long companyId, CancellationToken ct = default);

    Task<IList<WorkshopVehicle>> ListVehiclesAsync(long companyId, CancellationToken ct = default);
    Task<WorkshopVehicle?> GetVehicleAsync(long id, long companyId, CancellationToken ct = default);

    Task<IList<WorkshopMechanic>> ListMechanicsAsync(long companyId, CancellationToken ct = default);
    Task<WorkshopMechanic?> GetMechanicAsync(long id, long companyId, CancellationToken ct = default);

    Task<IList<WorkshopService>> ListServicesAsync(long companyId, CancellationToken ct = default);
    Task<WorkshopService?> GetServiceAsync(long id, long companyId, CancellationToken ct = default);
    Task<WorkshopService?> GetServiceByCodeAsync(string code, long companyId, CancellationToken ct = default);

    Task<IList<WorkshopQuote>> ListQuotesAsync(long companyId, CancellationToken ct = default);
    Task<WorkshopQuote?> GetQuoteAsync(long id, long companyId, CancellationToken ct = default);
    /// <summary>
    /// This is the only Get here without a company id: a quote is found by its Guid token alone.
    /// </summary>
    Task<WorkshopQuote?> GetQuoteByTokenAsync(Guid token, CancellationToken ct = default);

    /// <summary>
    /// Takes a company id and one table id to exclude from the clearing.
    /// </summary>
    Task ClearDefaultPriceTablesAsync(long companyId, long exceptId, CancellationToken ct = default);

    /// <summary>
    /// Generic over any BaseEntity, so this one member adds every workshop type.
    /// </summary>
    Task AddAsync<T>(T entity, CancellationToken ct = default) where T : BaseEntity;
}
