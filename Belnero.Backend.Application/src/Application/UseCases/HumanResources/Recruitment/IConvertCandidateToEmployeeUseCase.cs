/*
 * Declares an asynchronous contract that turns a RequestConvertCandidate into a ResponseEmployee,
 * the same response type that employee registration returns.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public interface IConvertCandidateToEmployeeUseCase
{
    Task<ResponseEmployee> Execute(RequestConvertCandidate request);
}
