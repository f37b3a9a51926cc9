/*
 * Creates or updates a company from a provisioning request, matching an existing company by its
 * trimmed external reference. Both names are required, and their errors are reported together.
 * After saving, default commercial modules are granted to the company, new or existing, in a
 * second commit, and the response is read back from the repository.
 */
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Company;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Company;
using Belnero.Shared.Response.Company;

namespace Belnero.Backend.Application.UseCases.Company.Commands.Provision;

public sealed class ProvisionCompanyUseCase(
    ICompanyReadOnlyRepository companyReadOnlyRepository,
    ICompanyWriteOnlyRepository companyWriteOnlyRepository,
    ICompanyUpdateOnlyRepository companyUpdateOnlyRepository,
    IUnityOfWork unityOfWork) : UseCaseBase<RequestProvisionCompany, ResponseCompany>, IProvisionCompanyUseCase
{
    protected override Task ValidateBusinessRules(RequestProvisionCompany request)
    {
        var errors = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(request.CorporateName)) errors.Add(("CorporateName", "Informe a razao social."));
        if (string.IsNullOrWhiteSpace(request.TradeName)) errors.Add(("TradeName", "Informe o nome fantasia."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao da empresa");
        return Task.CompletedTask;
    }

    protected override async Task<ResponseCompany> ExecuteCore(RequestProvisionCompany request)
    {
        var companyRequest = CompanyEntityFactory.FromProvision(request);
        // A null or blank reference skips the lookup, so such a request always creates a new
        // company.
        var existing = string.IsNullOrWhiteSpace(request.ExternalReference)
            ? null
            : await companyReadOnlyRepository.GetByExternalReferenceAsync(request.ExternalReference.Trim());

        Domain.Entities.Company company;
        if (existing is null)
        {
            company = CompanyEntityFactory.Create(companyRequest);
            await companyWriteOnlyRepository.AddAsync(company);
        }
        else
        {
            // Reloads the match for update and keeps its current owner id before the request's
            // values are applied.
            company = (await companyUpdateOnlyRepository.GetByIdForUpdateAsync(existing.Id))!;
            companyRequest.IdUserOwner = company.IdUserOwner;
            CompanyEntityFactory.Apply(company, companyRequest);
            companyUpdateOnlyRepository.Update(company);
        }

        await unityOfWork.CommitAsync();
        // The grant runs only after the company itself is committed, and its own commit saves it.
        await companyUpdateOnlyRepository.GrantDefaultCommercialModulesAsync(company.Id);
        await unityOfWork.CommitAsync();

        return CompanyResponseMapper.Map(await companyReadOnlyRepository.GetByIdAsync(company.Id) ?? company);
    }
}
