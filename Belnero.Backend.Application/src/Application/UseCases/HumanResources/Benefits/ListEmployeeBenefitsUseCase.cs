/*
 * Lists the employee benefits of the logged user's company and maps each one to a response.
 * EmployeeBenefitMapper adds the employee's identifier, name and email from the benefit's User on
 * top of the generated mapping. So the repository must return benefits with User loaded.
 */
using Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Benefits;

internal static class EmployeeBenefitMapper
{
    /// <summary>
    /// SaveEmployeeBenefitUseCase also uses this mapper after it reloads a saved benefit.
    /// </summary>
    public static ResponseEmployeeBenefit Map(EmployeeBenefit benefit)
    {
        var response = benefit.MapToResponseEmployeeBenefit();
        response.UserIdentifier = benefit.User.UserIdentifier;
        response.EmployeeName = benefit.User.Name;
        response.EmployeeEmail = benefit.User.Email;
        return response;
    }
}

public sealed class ListEmployeeBenefitsUseCase(ILoggedUser loggedUser, IEmployeeBenefitRepository repository)
    : UseCaseBaseWithoutRequest<IList<ResponseEmployeeBenefit>>, IListEmployeeBenefitsUseCase
{
    protected override async Task<IList<ResponseEmployeeBenefit>> ExecuteCore()
    {
        var benefits = await repository.ListByCompanyAsync(await ListEmployeesUseCase.CurrentCompany(loggedUser));
        return benefits.Select(EmployeeBenefitMapper.Map).ToList();
    }
}
