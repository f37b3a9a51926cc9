/*
 * Contract for provisioning a company from a provisioning request, returning the company response.
 */
using Belnero.Shared.Request.Company;
using Belnero.Shared.Response.Company;

namespace Belnero.Backend.Application.UseCases.Company.Commands.Provision;

public interface IProvisionCompanyUseCase
{
    Task<ResponseCompany> Execute(RequestProvisionCompany request);
}
