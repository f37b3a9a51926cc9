using Belnero.Backend.Domain.Repositories.CommercialModules;
using Belnero.Backend.Domain.Services.LoggedUser;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Belnero.Backend.API.Filters;

/// <summary>
/// Enforces that the *current* company is subscribed to the required commercial modules
/// (AUTOMATION_CORE, COMMERCIAL_CRM_SERVICE_ORDERS, ...). Users without a current company are
/// forbidden. Anonymous endpoints are skipped.
/// </summary>
public sealed class RequireCommercialModuleFilter : IAsyncAuthorizationFilter
{
    private readonly string[] _moduleCodes;
    private readonly ICommercialModuleRepository _modules;
    private readonly ILoggedUser _loggedUser;

    public RequireCommercialModuleFilter(
        string[] moduleCodes,
        ICommercialModuleRepository modules,
        ILoggedUser loggedUser)
    {
        _moduleCodes = moduleCodes;
        _modules = modules;
        _loggedUser = loggedUser;
    }

    public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
    {
        // Anonymous (e.g. /health or login): not our concern here.
        if (context.HttpContext.GetEndpoint()?.Metadata.GetMetadata<IAllowAnonymous>() is not null)
        {
            return;
        }

        var user = await _loggedUser.User();

        // With no current company the repository is never queried. The request is forbidden
        // outright.
        if (!user.CurrentCompanyId.HasValue
            || !await _modules.IsCompanySubscribedAsync(user.CurrentCompanyId.Value, _moduleCodes, context.HttpContext.RequestAborted))
        {
            // Setting Result stops the pipeline. Leaving it null lets the request continue.
            context.Result = new ForbidResult();
        }
    }
}
