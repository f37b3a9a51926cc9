/*
 * Updates an existing menu, its role links and the context version of the users tied to it.
 * Execute stores the route id in _id before calling the base Execute with the request, because
 * validation and execution both read _id instead of the request. Validation collects every error
 * before throwing once. Execution loads the menu or raises NotFound, trims the text, applies the
 * request, replaces the roles, bumps the users' versions, and saves everything in one commit.
 */
using Belnero.Backend.GeneratedMappings;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Menu;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Response.Menu;

namespace Belnero.Backend.Application.UseCases.Menu.Commands.Update;

public class UpdateMenuUseCase : UseCaseBase<RequestMenu, ResponseMenu>, IUpdateMenuUseCase
{
    private readonly IMenuReadOnlyRepository _menuReadOnlyRepository;
    private readonly IMenuUpdateOnlyRepository _menuUpdateOnlyRepository;
    private readonly IUserUpdateOnlyRepository _userUpdateOnlyRepository;
    private readonly ILoggedUser _loggedUser;
    private readonly IUnityOfWork _unityOfWork;
    /// <summary>
    /// Per-call state. It must be set by Execute(id, request) before the base pipeline runs;
    /// otherwise it stays 0 and validation reports an invalid id.
    /// </summary>
    private long _id;

    public UpdateMenuUseCase(
        IMenuReadOnlyRepository menuReadOnlyRepository,
        IMenuUpdateOnlyRepository menuUpdateOnlyRepository,
        IUserUpdateOnlyRepository userUpdateOnlyRepository,
        ILoggedUser loggedUser,
        IUnityOfWork unityOfWork)
    {
        _menuReadOnlyRepository = menuReadOnlyRepository;
        _menuUpdateOnlyRepository = menuUpdateOnlyRepository;
        _userUpdateOnlyRepository = userUpdateOnlyRepository;
        _loggedUser = loggedUser;
        _unityOfWork = unityOfWork;
    }

    public async Task<ResponseMenu> Execute(long id, RequestMenu request)
    {
        _id = id;
        return await base.Execute(request);
    }

    protected override async Task ValidateBusinessRules(RequestMenu request)
    {
        var errors = new List<(string PropertyName, string ErrorMessage)>();

        if (_id <= 0)
        {
            // The error is keyed under the request's Id name, although the checked value is the id
            // from the route.
            errors.Add((nameof(request.Id), "ID do menu invalido."));
        }

        if (string.IsNullOrWhiteSpace(request.Name))
        {
            errors.Add((nameof(request.Name), "Informe o nome do menu."));
        }

        if (request.ParentMenuId.HasValue && string.IsNullOrWhiteSpace(request.Path))
        {
            errors.Add((nameof(request.Path), "Informe a rota do submenu."));
        }

        if (string.IsNullOrWhiteSpace(request.Icon))
        {
            errors.Add((nameof(request.Icon), "Informe o icone do menu."));
        }

        // A nullable comparison: a null ParentMenuId is never equal to _id, so top-level menus
        // pass. ParentMenuId 12 on menu 12 fails.
        if (request.ParentMenuId == _id)
        {
            errors.Add((nameof(request.ParentMenuId), "O menu nao pode ser pai dele mesmo."));
        }

        // The parent is looked up only when one was sent. This check can add a second ParentMenuId
        // error next to the self-parent one.
        if (request.ParentMenuId.HasValue && !await _menuReadOnlyRepository.ExistsById(request.ParentMenuId.Value))
        {
            errors.Add((nameof(request.ParentMenuId), "Menu pai nao encontrado."));
        }

        if (errors.Any())
        {
            throw HttpError.UnprocessableEntity(errors, "Falha na validacao do menu");
        }
    }

    protected override async Task<ResponseMenu> ExecuteCore(RequestMenu request)
    {
        // Validation does not check that the menu exists, so a missing menu is reported here as
        // NotFound.
        var menu = await _menuUpdateOnlyRepository.GetById(_id);

        if (menu is null)
        {
            throw HttpError.NotFound("Menu nao encontrado.");
        }

        request.Name = request.Name.Trim();
        request.Path = string.IsNullOrWhiteSpace(request.Path) ? null : request.Path.Trim();
        request.Icon = string.IsNullOrWhiteSpace(request.Icon) ? null : request.Icon.Trim();
        // One stamp is used for both the menu and its users. The checked cast throws once Unix
        // seconds exceed int.MaxValue.
        var contextVersion = checked((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        request.ContextVersion = contextVersion;
        menu.ApplyFromRequestMenu(request);

        _menuUpdateOnlyRepository.Update(menu);
        await _menuUpdateOnlyRepository.ReplaceRoles(menu.Id, request.RoleIds);
        await _userUpdateOnlyRepository.BumpContextVersionForMenuAsync(menu.Id, contextVersion);
        // The update, the role replacement and the user bump are saved in one commit.
        await _unityOfWork.CommitAsync();

        var response = new ResponseMenu();
        response.ApplyToMenu(menu);
        // Duplicate role ids collapse: [4, 4] becomes [4].
        response.RoleIds = request.RoleIds.Distinct().ToList();
        return response;
    }
}
