/*
 * Declares an asynchronous contract that maps a RequestUploadMenuIcon to a ResponseUploadMenuIcon,
 * not to a full ResponseMenu.
 */
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Response.Menu;

namespace Belnero.Backend.Application.UseCases.Menu.Commands.UploadIcon;

public interface IUploadMenuIconUseCase
{
    Task<ResponseUploadMenuIcon> Execute(RequestUploadMenuIcon request);
}
