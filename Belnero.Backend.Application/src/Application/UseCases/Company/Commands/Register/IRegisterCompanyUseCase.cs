/*
 * Contract for registering a company from a company request, returning the company response.
 */
using Belnero.Shared.Request.Company;
using Belnero.Shared.Response.Company;

namespace Belnero.Backend.Application.UseCases.Company.Commands.Register;

public interface IRegisterCompanyUseCase
{
    Task<ResponseCompany> Execute(RequestCompany request);
}
