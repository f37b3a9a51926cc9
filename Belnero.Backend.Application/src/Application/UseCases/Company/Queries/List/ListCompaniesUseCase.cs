/*
 * Returns one page of companies. PageParams go to the repository unchanged, and each entity is
 * mapped through CompanyResponseMapper into a new list, which is empty when the page holds no
 * companies.
 */
using Belnero.Backend.Domain.Repositories.Company;
using Belnero.Shared.Response.Company;
using Belnero.Shared.Request.Shared;

namespace Belnero.Backend.Application.UseCases.Company.Queries.List;

public sealed class ListCompaniesUseCase : UseCaseBase<PageParams, IList<ResponseCompany>>, IListCompaniesUseCase
{
    private readonly ICompanyReadOnlyRepository _companyReadOnlyRepository;

    public ListCompaniesUseCase(ICompanyReadOnlyRepository companyReadOnlyRepository)
    {
        _companyReadOnlyRepository = companyReadOnlyRepository;
    }

    protected override async Task<IList<ResponseCompany>> ExecuteCore(PageParams request)
    {
        var companies = await _companyReadOnlyRepository.ListAsync(request);
        return companies.Select(CompanyResponseMapper.Map).ToList();
    }
}
