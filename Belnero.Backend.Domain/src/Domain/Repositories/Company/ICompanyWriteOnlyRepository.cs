/*
 * Declares one member, which adds a new company asynchronously.
 */
namespace Belnero.Backend.Domain.Repositories.Company;

public interface ICompanyWriteOnlyRepository
{
    Task AddAsync(Entities.Company company, CancellationToken ct = default);
}
