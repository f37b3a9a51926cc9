/*
 * Deactivates a menu instead of removing it. The id is checked, the menu is loaded or a NotFound
 * is raised, and the menu is marked inactive and stamped with a new context version. The same
 * stamp is then pushed to the users tied to the menu, and a single commit saves both changes.
 */
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Menu;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Shared.Exceptions.Helpers;

namespace Belnero.Backend.Application.UseCases.Menu.Commands.Delete;

public sealed class DeleteMenuUseCase : IDeleteMenuUseCase
{
    private readonly IMenuUpdateOnlyRepository _menuUpdateOnlyRepository;
    private readonly IUserUpdateOnlyRepository _userUpdateOnlyRepository;
    private readonly IUnityOfWork _unityOfWork;

    public DeleteMenuUseCase(IMenuUpdateOnlyRepository menuUpdateOnlyRepository, IUserUpdateOnlyRepository userUpdateOnlyRepository, IUnityOfWork unityOfWork)
    {
        _menuUpdateOnlyRepository = menuUpdateOnlyRepository;
        _userUpdateOnlyRepository = userUpdateOnlyRepository;
        _unityOfWork = unityOfWork;
    }

    public async Task Execute(long id)
    {
        if (id <= 0)
        {
            throw HttpError.UnprocessableEntity("Id", "Menu invalido.", "Falha na validacao do menu");
        }

        var menu = await _menuUpdateOnlyRepository.GetById(id) ?? throw HttpError.NotFound("Menu nao encontrado.");

        // Unix seconds fit an int for now, for example 1,700,000,000 against a maximum of
        // 2,147,483,647. The checked cast throws OverflowException once the count passes
        // int.MaxValue, instead of wrapping to a negative value.
        var contextVersion = checked((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        menu.Active = false;
        menu.ContextVersion = contextVersion;
        _menuUpdateOnlyRepository.Update(menu);
        // The menu and its users receive the same stamp value.
        await _userUpdateOnlyRepository.BumpContextVersionForMenuAsync(menu.Id, contextVersion);
        await _unityOfWork.CommitAsync();
    }
}
