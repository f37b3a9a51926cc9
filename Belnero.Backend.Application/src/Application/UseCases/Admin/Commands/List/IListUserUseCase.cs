/*
 * Contract for listing users page by page as response objects.
 */
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.Admin.Commands.List;

public interface IListUserUseCase
{
    Task<IList<ResponseUser>> Execute(PageParams request);
}
