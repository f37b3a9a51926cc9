/*
 * Declares an asynchronous contract that takes no input and yields a ResponseRecruitmentBoard
 * result.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public interface IListRecruitmentBoardUseCase
{
    Task<ResponseRecruitmentBoard> Execute();
}
