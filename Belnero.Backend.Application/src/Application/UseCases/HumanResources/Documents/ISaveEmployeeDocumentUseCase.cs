/*
 * Contract for saving one employee document and returning the saved document as a response.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Documents;

public interface ISaveEmployeeDocumentUseCase
{
    Task<ResponseEmployeeDocument> Execute(RequestEmployeeDocument request);
}
