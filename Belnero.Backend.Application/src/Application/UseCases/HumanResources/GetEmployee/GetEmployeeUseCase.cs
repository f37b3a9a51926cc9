/*
 * Returns one employee of the logged user's company by identifier, converted by the generated
 * employee mapping.
 */
using Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.GetEmployee;

public sealed class GetEmployeeUseCase(ILoggedUser loggedUser, IUserReadOnlyRepository userRepository)
    : UseCaseBase<Guid, ResponseEmployee>, IGetEmployeeUseCase
{
    protected override async Task<ResponseEmployee> ExecuteCore(Guid request)
    {
        var companyId = await ListEmployeesUseCase.CurrentCompany(loggedUser);
        // The lookup is scoped to the company, so an identifier from another company gets the same
        // not-found error as an unknown one.
        var user = await userRepository.GetEmployeeForUpdateByIdentifierAsync(request, companyId)
                   ?? throw HttpError.NotFound("Colaborador nao encontrado.");
        return user.MapToResponseEmployee();
    }
}
