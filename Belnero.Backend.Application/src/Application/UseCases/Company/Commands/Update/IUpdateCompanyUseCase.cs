/*
 * Contract for updating a company from a company request, returning its response.
 */
using Belnero.Shared.Request.Company;
using Belnero.Shared.Response.Company;

namespace Belnero.Backend.Application.UseCases.Company.Commands.Update;

public interface IUpdateCompanyUseCase
{
    Task<ResponseCompany> Execute(RequestCompany request);
}
