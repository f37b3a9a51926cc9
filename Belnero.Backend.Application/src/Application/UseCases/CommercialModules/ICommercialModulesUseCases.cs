/*
 * Declares the commercial module contracts: listing modules with their subscription state,
 * updating one module's company subscription by module id, and previewing or applying a checkout;
 * preview and apply share the same request and response types.
 */
using Belnero.Shared.Request.CommercialModules;
using Belnero.Shared.Response.CommercialModules;

namespace Belnero.Backend.Application.UseCases.CommercialModules;

public interface IListCommercialModulesUseCase
{
    Task<IReadOnlyList<ResponseCommercialModule>> Execute(CancellationToken ct);
}

public interface IUpdateCompanyModuleSubscriptionUseCase
{
    Task<ResponseCommercialModule> Execute(long moduleId, RequestCompanyModuleSubscription request, CancellationToken ct);
}

public interface IPreviewModuleCheckoutUseCase
{
    Task<ResponseModuleCheckout> Execute(RequestModuleCheckout request, CancellationToken ct);
}

public interface IApplyModuleCheckoutUseCase
{
    Task<ResponseModuleCheckout> Execute(RequestModuleCheckout request, CancellationToken ct);
}
