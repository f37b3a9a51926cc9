/*
 * Resolves a module checkout for the current company: the requested modules, all core modules and
 * every module they depend on, priced by billing cycle and totalled. Preview only returns that
 * result; apply stores the same resolved set and then returns it.
 */
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.CommercialModules;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Request.CommercialModules;
using Belnero.Shared.Response.CommercialModules;

namespace Belnero.Backend.Application.UseCases.CommercialModules;

public sealed class PreviewModuleCheckoutUseCase(ILoggedUser loggedUser, ICommercialModuleRepository repository) : IPreviewModuleCheckoutUseCase
{
    public async Task<ResponseModuleCheckout> Execute(RequestModuleCheckout request, CancellationToken ct)
    {
        var companyId = await ListCommercialModulesUseCase.CurrentCompany(loggedUser);
        return await Resolve(repository, companyId, request, ct);
    }

    internal static async Task<ResponseModuleCheckout> Resolve(ICommercialModuleRepository repository, long companyId, RequestModuleCheckout request, CancellationToken ct)
    {
        var modules = await repository.ListForCompanyAsync(companyId, ct);
        var byId = modules.ToDictionary(module => module.Id);
        // Requested ids that are not in the company's module list are dropped, so every id pushed
        // below is a key of byId.
        var selected = request.ModuleIds.Where(byId.ContainsKey).ToHashSet();
        var included = new HashSet<long>();
        var pending = new Stack<long>(selected.Concat(modules.Where(module => module.IsCore).Select(module => module.Id)));

        // Depth-first walk in which the Add check skips ids already seen, so cycles end. For
        // example, with A selected, A needing B, B needing C and D core, the result is A, B, C and
        // D.
        while (pending.Count > 0)
        {
            var id = pending.Pop();
            if (!included.Add(id)) continue;
            foreach (var dependency in byId[id].Dependencies.Where(dependency => byId.ContainsKey(dependency.RequiredModuleId)))
                pending.Push(dependency.RequiredModuleId);
        }

        // Only an exact Annual picks the annual price. Required is true for modules that were
        // added as dependencies or core modules rather than chosen.
        var items = modules.Where(module => included.Contains(module.Id)).Select(module => new ResponseModuleCheckoutItem
        {
            ModuleId = module.Id,
            Code = module.Code,
            Name = module.Name,
            Price = request.BillingCycle == "Annual" ? module.AnnualPrice : module.MonthlyPrice,
            Required = !selected.Contains(module.Id)
        }).ToList();

        return new ResponseModuleCheckout
        {
            BillingCycle = request.BillingCycle,
            Currency = request.Currency,
            Items = items,
            Total = items.Sum(item => item.Price)
        };
    }
}

public sealed class ApplyModuleCheckoutUseCase(
    ILoggedUser loggedUser,
    ICommercialModuleRepository repository,
    IUserUpdateOnlyRepository userUpdateOnlyRepository,
    IUnityOfWork unityOfWork) : IApplyModuleCheckoutUseCase
{
    public async Task<ResponseModuleCheckout> Execute(RequestModuleCheckout request, CancellationToken ct)
    {
        var companyId = await ListCommercialModulesUseCase.CurrentCompany(loggedUser);
        // Resolving again here means the stored set always includes the dependencies and core
        // modules.
        var checkout = await PreviewModuleCheckoutUseCase.Resolve(repository, companyId, request, ct);

        await repository.ApplyCompanySelectionAsync(companyId, checkout.Items.Select(item => item.ModuleId).ToList(),
            checkout.BillingCycle, checkout.Currency, request.ExternalReference, request.Notes, ct);
        await unityOfWork.CommitAsync();
        // Runs after the selection commit and has its own commit. checked throws rather than
        // wrapping if the Unix seconds exceed int.MaxValue.
        await userUpdateOnlyRepository.BumpContextVersionForCompanyAsync(companyId, checked((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds()), ct);
        await unityOfWork.CommitAsync();
        return checkout;
    }
}
