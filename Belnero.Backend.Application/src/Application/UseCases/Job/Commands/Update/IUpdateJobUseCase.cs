/*
 * Declares the same RequestJob-to-ResponseJob signature as IRegisterJobUseCase, so the contract
 * alone does not tell the two apart.
 */
using Belnero.Shared.Request.Job;
using Belnero.Shared.Response.Job;

namespace Belnero.Backend.Application.UseCases.Job.Commands.Update;

public interface IUpdateJobUseCase
{
    Task<ResponseJob> Execute(RequestJob request);
}
