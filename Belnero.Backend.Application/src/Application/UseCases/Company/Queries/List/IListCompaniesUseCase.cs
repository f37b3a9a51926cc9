/*
 * Contract for listing companies one page at a time, driven by PageParams.
 */
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Response.Company;

namespace Belnero.Backend.Application.UseCases.Company.Queries.List;

public interface IListCompaniesUseCase
{
    Task<IList<ResponseCompany>> Execute(PageParams request);
}
