/*
 * Creates a menu with its role links and stamps a context version on the menu and on the users
 * tied to it. Validation collects every error before throwing once. Execution trims the text
 * fields, saves the menu, replaces its roles and bumps the users' versions, committing after each
 * step. It then builds the response from the saved menu and the de-duplicated role ids from the
 * request.
 */
using Belnero.Backend.GeneratedMappings;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Menu;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Response.Menu;

namespace Belnero.Backend.Application.UseCases.Menu.Commands.Register;

public class RegisterMenuUseCase : UseCaseBase<RequestMenu, ResponseMenu>, IRegisterMenuUseCase
{
    private readonly IMenuReadOnlyRepository _menuReadOnlyRepository;
    private readonly IMenuWriteOnlyRepository _menuWriteOnlyRepository;
    private readonly IUserUpdateOnlyRepository _userUpdateOnlyRepository;
    private readonly IMenuUpdateOnlyRepository _menuUpdateOnlyRepository;
    private readonly IUnityOfWork _unityOfWork;
    private readonly ILoggedUser _loggedUser;

    public RegisterMenuUseCase(
        IMenuReadOnlyRepository menuReadOnlyRepository,
        IMenuWriteOnlyRepository menuWriteOnlyRepository,
        IUserUpdateOnlyRepository userUpdateOnlyRepository,
        IMenuUpdateOnlyRepository menuUpdateOnlyRepository,
        ILoggedUser loggedUser,
        IUnityOfWork unityOfWork)
    {
        _menuReadOnlyRepository = menuReadOnlyRepository;
        _menuWriteOnlyRepository = menuWriteOnlyRepository;
        _userUpdateOnlyRepository = userUpdateOnlyRepository;
        _menuUpdateOnlyRepository = menuUpdateOnlyRepository;
        _loggedUser = loggedUser;
        _unityOfWork = unityOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestMenu request)
    {
        var errors = new List<(string PropertyName, string ErrorMessage)>();

        // Path is required only for a submenu, meaning one with a ParentMenuId. Icon is required
        // for every menu.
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

        // The repository is queried only when a parent id was sent, and only to check that the
        // parent exists.
        if (request.ParentMenuId.HasValue && !await _menuReadOnlyRepository.ExistsById(request.ParentMenuId.Value))
        {
            errors.Add((nameof(request.ParentMenuId), "Menu pai nao encontrado."));
        }

        // All collected messages are raised together, so a client sees every problem in one
        // response.
        if (errors.Any())
        {
            throw HttpError.UnprocessableEntity(errors, "Falha na validacao do menu");
        }
    }

    protected override async Task<ResponseMenu> ExecuteCore(RequestMenu request)
    {
        // Name is trimmed without a null check because validation already rejected a blank name.
        request.Name = request.Name.Trim();
        request.Path = string.IsNullOrWhiteSpace(request.Path) ? null : request.Path.Trim();
        request.Icon = string.IsNullOrWhiteSpace(request.Icon) ? null : request.Icon.Trim();
        // The stamp is written to the request before ApplyFromRequestMenu. The same value is later
        // passed to BumpContextVersionForMenuAsync, so the menu and its users share one stamp. The
        // checked cast throws if the seconds exceed int.MaxValue.
        var contextVersion = checked((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        request.ContextVersion = contextVersion;
        var menu = new Domain.Entities.Menu();
        menu.ApplyFromRequestMenu(request);

        await _menuWriteOnlyRepository.Add(menu);
        // The menu is committed before menu.Id is passed to ReplaceRoles and
        // BumpContextVersionForMenuAsync.
        await _unityOfWork.CommitAsync();

        await _menuUpdateOnlyRepository.ReplaceRoles(menu.Id, request.RoleIds);
        await _unityOfWork.CommitAsync();
        await _userUpdateOnlyRepository.BumpContextVersionForMenuAsync(menu.Id, contextVersion);
        await _unityOfWork.CommitAsync();

        var response = new ResponseMenu();
        response.ApplyToMenu(menu);
        // Duplicate role ids collapse: [3, 3, 5] becomes [3, 5].
        response.RoleIds = request.RoleIds.Distinct().ToList();
        return response;
    }
}
