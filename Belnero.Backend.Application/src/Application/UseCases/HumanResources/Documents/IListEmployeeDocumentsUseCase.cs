/*
 * Contract for listing employee documents, returned as a list of responses.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Documents;

public interface IListEmployeeDocumentsUseCase
{
    Task<IList<ResponseEmployeeDocument>> Execute();
}
