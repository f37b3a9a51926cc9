/*
 * Contract for completing a user response with data added by the implementation.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.Helpers.Mapper;

public interface IUserRegisterResponseMapper
{
    ResponseUser Map(ResponseUser user);
}
