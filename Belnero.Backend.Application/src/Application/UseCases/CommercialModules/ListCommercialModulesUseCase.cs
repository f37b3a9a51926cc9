/*
 * Lists the current company's commercial modules and merges each module's subscription and
 * dependency data into its response. The static company lookup and mapper are also used by the
 * checkout and subscription use cases.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.CommercialModules;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.CommercialModules;

namespace Belnero.Backend.Application.UseCases.CommercialModules;

public sealed class ListCommercialModulesUseCase(ILoggedUser loggedUser, ICommercialModuleRepository repository) : IListCommercialModulesUseCase
{
    public async Task<IReadOnlyList<ResponseCommercialModule>> Execute(CancellationToken ct)
    {
        var companyId = await CurrentCompany(loggedUser);
        var modules = await repository.ListForCompanyAsync(companyId, ct);
        return modules.Select(Map).ToList();
    }

    internal static async Task<long> CurrentCompany(ILoggedUser loggedUser)
    {
        var user = await loggedUser.User();
        // A user with no current company gets a Forbidden error instead of an id.
        return user.CurrentCompanyId ?? throw HttpError.Forbidden("Usuario sem empresa atual.");
    }

    internal static ResponseCommercialModule Map(CommercialModule module)
    {
        var response = module.MapToResponseCommercialModule();
        // Only the first subscription is read. With none, Subscribed is false and the subscription
        // fields stay null. Subscribed also needs both Active true and a Status of exactly Active.
        var subscription = module.CompanySubscriptions.FirstOrDefault();
        response.Subscribed = subscription is { Active: true, Status: "Active" };
        response.Status = subscription?.Status;
        response.StartsAt = subscription?.StartsAt;
        response.EndsAt = subscription?.EndsAt;
        response.BillingCycle = subscription?.BillingCycle;
        response.Price = subscription?.Price;
        response.Currency = subscription?.Currency;
        response.RequiredModuleIds = module.Dependencies.Select(dependency => dependency.RequiredModuleId).ToList();
        return response;
    }
}
