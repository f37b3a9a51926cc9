/*
 * Declares read-only company queries: a paged list, lookups by id or by external reference that
 * return null when nothing matches, and a check on whether a document number already exists, with
 * an optional company id to ignore.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Request.Shared;

namespace Belnero.Backend.Domain.Repositories.Company;

public interface ICompanyReadOnlyRepository
{
    Task<IList<Entities.Company>> ListAsync(PageParams pageParams, CancellationToken ct = default);
    Task<Entities.Company?> GetByIdAsync(long id, CancellationToken ct = default);
    Task<Entities.Company?> GetByExternalReferenceAsync(string externalReference, CancellationToken ct = default);
    Task<bool> ExistsByDocumentAsync(string documentNumber, long? ignoreCompanyId = null, CancellationToken ct = default);
}
