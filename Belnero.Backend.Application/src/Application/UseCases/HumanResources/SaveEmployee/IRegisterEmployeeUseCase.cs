/*
 * Declares an asynchronous contract from RequestEmployee to ResponseEmployee whose signature
 * exactly matches IUpdateEmployeeUseCase.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.SaveEmployee;

public interface IRegisterEmployeeUseCase
{
    Task<ResponseEmployee> Execute(RequestEmployee request);
}
