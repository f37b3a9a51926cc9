/*
 * Lists the employee documents of the logged user's company, resolved through
 * ListEmployeesUseCase.CurrentCompany, and maps each one to a response. EmployeeDocumentMapper
 * copies the generated mapping and then fills the employee identifier, name and email from the
 * document's User. So each document must arrive with User loaded.
 */
using Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Documents;

internal static class EmployeeDocumentMapper
{
    public static ResponseEmployeeDocument Map(EmployeeDocument document)
    {
        var response = document.MapToResponseEmployeeDocument();
        response.UserIdentifier = document.User.UserIdentifier;
        response.EmployeeName = document.User.Name;
        response.EmployeeEmail = document.User.Email;
        return response;
    }
}

public sealed class ListEmployeeDocumentsUseCase(ILoggedUser loggedUser, IEmployeeDocumentRepository repository)
    : UseCaseBaseWithoutRequest<IList<ResponseEmployeeDocument>>, IListEmployeeDocumentsUseCase
{
    /// <summary>
    /// ValidateBusinessRules is not overridden, so the company id is resolved inside ExecuteCore
    /// itself.
    /// </summary>
    protected override async Task<IList<ResponseEmployeeDocument>> ExecuteCore()
    {
        var documents = await repository.ListByCompanyAsync(await ListEmployeesUseCase.CurrentCompany(loggedUser));
        return documents.Select(EmployeeDocumentMapper.Map).ToList();
    }
}
