/*
 * Contract for fetching one company by id; the result is nullable.
 */
using Belnero.Shared.Response.Company;

namespace Belnero.Backend.Application.UseCases.Company.Queries.GetById;

public interface IGetCompanyByIdUseCase
{
    Task<ResponseCompany?> Execute(long id);
}
