/*
 * Declares an asynchronous contract from RequestJob to ResponseJob whose signature matches
 * IUpdateJobUseCase.
 */
using Belnero.Shared.Request.Job;
using Belnero.Shared.Response.Job;

namespace Belnero.Backend.Application.UseCases.Job.Commands.Register;

public interface IRegisterJobUseCase
{
    Task<ResponseJob> Execute(RequestJob request);
}
