/*
 * Upserts the current company's subscription to one module, refreshes the company's context
 * version, then returns that module as the list use case maps it.
 */
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.CommercialModules;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.CommercialModules;
using Belnero.Shared.Response.CommercialModules;

namespace Belnero.Backend.Application.UseCases.CommercialModules;

public sealed class UpdateCompanyModuleSubscriptionUseCase(
    ILoggedUser loggedUser,
    ICommercialModuleRepository repository,
    IUserUpdateOnlyRepository userUpdateOnlyRepository,
    IUnityOfWork unityOfWork) : IUpdateCompanyModuleSubscriptionUseCase
{
    public async Task<ResponseCommercialModule> Execute(long moduleId, RequestCompanyModuleSubscription request, CancellationToken ct)
    {
        var companyId = await ListCommercialModulesUseCase.CurrentCompany(loggedUser);
        if (!await repository.ExistsAsync(moduleId, ct)) throw HttpError.NotFound("Modulo comercial nao encontrado.");

        // The id from the argument replaces any ModuleId sent in the body.
        request.ModuleId = moduleId;
        await repository.UpsertCompanySubscriptionAsync(companyId, request, ct);
        await unityOfWork.CommitAsync();
        // Runs after the subscription commit, with its own commit, passing the current Unix
        // seconds.
        await userUpdateOnlyRepository.BumpContextVersionForCompanyAsync(companyId, checked((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds()), ct);
        await unityOfWork.CommitAsync();

        var modules = await repository.ListForCompanyAsync(companyId, ct);
        // First throws if the company's module list does not contain this module.
        return ListCommercialModulesUseCase.Map(modules.First(module => module.Id == moduleId));
    }
}
