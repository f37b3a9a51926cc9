/*
 * Declares the same RequestEmployee-to-ResponseEmployee signature as IRegisterEmployeeUseCase, so
 * the contract alone does not tell the two apart.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.SaveEmployee;

public interface IUpdateEmployeeUseCase
{
    Task<ResponseEmployee> Execute(RequestEmployee request);
}
