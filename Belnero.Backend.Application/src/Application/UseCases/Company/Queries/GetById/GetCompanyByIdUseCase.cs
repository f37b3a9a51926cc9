/*
 * Fetches one company by id and maps it to the response shape. When the repository finds none it
 * returns null rather than throwing, leaving the caller to decide how to report a missing company.
 */
using Belnero.Backend.Domain.Repositories.Company;
using Belnero.Shared.Response.Company;

namespace Belnero.Backend.Application.UseCases.Company.Queries.GetById;

public sealed class GetCompanyByIdUseCase : UseCaseBase<long, ResponseCompany?>, IGetCompanyByIdUseCase
{
    private readonly ICompanyReadOnlyRepository _companyReadOnlyRepository;

    public GetCompanyByIdUseCase(ICompanyReadOnlyRepository companyReadOnlyRepository)
    {
        _companyReadOnlyRepository = companyReadOnlyRepository;
    }

    protected override async Task<ResponseCompany?> ExecuteCore(long request)
    {
        var company = await _companyReadOnlyRepository.GetByIdAsync(request);
        return company is null ? null : CompanyResponseMapper.Map(company);
    }
}
