/*
 * Declares the commercial module catalog and a company's subscriptions to it. It can list the
 * modules for a company, check that a module id exists, and check a subscription against a set of
 * module codes. It has two write paths: a single upsert from a shared request object, and a bulk
 * selection by module ids with billing cycle, currency, reference and notes.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Request.CommercialModules;

namespace Belnero.Backend.Domain.Repositories.CommercialModules;

public interface ICommercialModuleRepository
{
    Task<IReadOnlyList<CommercialModule>> ListForCompanyAsync(
        long companyId,
        CancellationToken ct = default);
    Task<bool> ExistsAsync(long moduleId, CancellationToken ct = default);
    Task<bool> IsCompanySubscribedAsync(
        long companyId,
        IReadOnlyCollection<string> moduleCodes,
        CancellationToken ct = default);
    Task UpsertCompanySubscriptionAsync(
        long companyId,
        RequestCompanyModuleSubscription request,
        CancellationToken ct = default);
    /// <summary>
    /// Takes module ids, while IsCompanySubscribedAsync takes module codes.
    /// </summary>
    Task ApplyCompanySelectionAsync(
        long companyId,
        IReadOnlyCollection<long> selectedModuleIds,
        string billingCycle,
        string currency,
        string? externalReference,
        string? notes,
        CancellationToken ct = default);
}
