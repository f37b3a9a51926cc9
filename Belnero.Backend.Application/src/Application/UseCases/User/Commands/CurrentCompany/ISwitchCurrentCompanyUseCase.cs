/*
 * Declares an asynchronous contract that takes a RequestSwitchCurrentCompany and returns a full
 * ResponseUser, not ResponseUpdateUser.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.CurrentCompany;

public interface ISwitchCurrentCompanyUseCase
{
    Task<ResponseUser> Execute(RequestSwitchCurrentCompany request);
}
