/*
 * Lists menus filtered by an active flag and maps each entity to a ResponseMenu. There are no
 * business rules to check. The request only supplies that flag, and a missing request or flag
 * lists active menus.
 */
using Belnero.Backend.GeneratedMappings;
using Belnero.Backend.Domain.Repositories.Menu;
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Response.Menu;

namespace Belnero.Backend.Application.UseCases.Menu.Queries.List
{
    public class ListMenusUseCase : UseCaseBase<RequestMenu, IList<ResponseMenu>>, IListMenusUseCase
    {
        private readonly IMenuReadOnlyRepository _menuRepository;

        public ListMenusUseCase(IMenuReadOnlyRepository menuRepository)
        {
            _menuRepository = menuRepository;
        }

        protected override Task ValidateBusinessRules(RequestMenu request)
        {
            return Task.CompletedTask;
        }

        protected override async Task<IList<ResponseMenu>> ExecuteCore(RequestMenu request)
        {
            // A null request or a null Active both fall back to true, so only an explicit false
            // asks the repository for the other set.
            var items = await _menuRepository.GetAll(request?.Active ?? true);
            var response = new List<ResponseMenu>();

            if (items.Any())
            {
                foreach (var item in items)
                {
                    var menu = new ResponseMenu();
                    menu.ApplyToMenu(item);
                    response.Add(menu);
                }
            }

            return response;
        }
    }
}
