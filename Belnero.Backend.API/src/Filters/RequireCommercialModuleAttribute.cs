using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Filters;

/// <summary>
/// Atributo para exigir que o tenant tenha módulos comerciais específicos contratados
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
public sealed class RequireCommercialModuleAttribute : TypeFilterAttribute
{
    public RequireCommercialModuleAttribute(params string[] moduleCodes)
        : base(typeof(RequireCommercialModuleFilter))
    {
        // The array is wrapped as one argument so that it binds to the filter's params constructor
        // parameter instead of being spread as separate arguments.
        Arguments = new object[] { moduleCodes };
    }
}
