/*
 * Lets a controller or action opt into AuthenticatedUserFilter by attribute, with
 * TypeFilterAttribute creating that filter and resolving its constructor dependencies from the
 * request's services.
 */
using Belnero.Backend.API.Filters;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class AuthenticatedUserAttribute : TypeFilterAttribute
    {
        public AuthenticatedUserAttribute() : base(typeof(AuthenticatedUserFilter))
        {
        }
    }
}
