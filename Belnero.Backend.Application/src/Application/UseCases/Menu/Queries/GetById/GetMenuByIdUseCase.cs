/*
 * Returns one menu with its role ids. The public Execute wraps the id in a request for the base
 * pipeline. Validation rejects a non-positive id with 422 and an unknown id with 404. ExecuteCore
 * loads the menu and asks the repository separately for its role ids.
 */
using Belnero.Backend.GeneratedMappings;
using Belnero.Backend.Domain.Repositories.Menu;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Response.Menu;

namespace Belnero.Backend.Application.UseCases.Menu.Queries.GetById;

public class GetMenuByIdUseCase : UseCaseBase<RequestGetMenuById, ResponseMenu>, IGetMenuByIdUseCase
{
    private readonly IMenuReadOnlyRepository _menuRepository;
    private readonly ILoggedUser _loggedUser;

    public GetMenuByIdUseCase(
        IMenuReadOnlyRepository menuRepository,
        ILoggedUser loggedUser)
    {
        _menuRepository = menuRepository;
        _loggedUser = loggedUser;
    }

    /// <summary>
    /// Entry point for callers that hold only an id.
    /// </summary>
    public async Task<ResponseMenu> Execute(long id)
    {
        var request = new RequestGetMenuById { Id = id };
        return await base.Execute(request);
    }

    protected override async Task ValidateBusinessRules(RequestGetMenuById request)
    {
        var errors = new List<(string PropertyName, string ErrorMessage)>();

        if (request.Id <= 0)
        {
            errors.Add(new(nameof(request.Id), "O ID do menu deve ser maior que zero."));
        }

        // The id check throws before the existence query, so a zero or negative id never reaches
        // the repository.
        if (errors.Any())
        {
            throw HttpError.UnprocessableEntity(errors, "Falha na validação");
        }

        // Existence is checked here and the menu is loaded again in ExecuteCore, so the menu is
        // fetched twice on success.
        var exists = await _menuRepository.ExistsById(request.Id);
        if (!exists)
        {
            throw HttpError.NotFound("Menu não encontrado.");
        }
    }

    protected override async Task<ResponseMenu> ExecuteCore(RequestGetMenuById request)
    {
        var menu = await _menuRepository.GetById(request.Id);

        // Still needed: a menu can disappear between the existence check and this load, and that
        // case also yields NotFound.
        if (menu is null)
        {
            throw HttpError.NotFound("Menu não encontrado.");
        }

        var response = new ResponseMenu();
        response.ApplyToMenu(menu);
        await _loggedUser.User();
        // Role ids come from a separate query rather than the loaded menu, and are returned
        // without de-duplication.
        response.RoleIds = (await _menuRepository.GetRoleIdsByMenuId(menu.Id)).ToList();
        return response;
    }
}
