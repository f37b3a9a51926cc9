/*
 * Maps a UserMenuRole entity to a ResponseUserMenuRole. CompanyId and MenuId are assigned
 * directly, and the Company and Menu objects, when loaded, are filled through the company and menu
 * Apply methods. Nested response objects are reused if present and created otherwise. Since
 * ApplyToMenu walks Children recursively, the mapped Menu brings its whole loaded submenu tree
 * with it.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.UserMenuRole -> Belnero.Shared.Response.Menu.ResponseUserMenuRole.
    /// </summary>
    public static class UserMenuRoleToResponseUserMenuRoleMappingExtensions_54C0B577
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToUserMenuRole(this global::Belnero.Shared.Response.Menu.ResponseUserMenuRole target, global::Belnero.Backend.Domain.Entities.UserMenuRole source)
        {
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // The id is written whether or not Company is loaded. On a reused response, CompanyId
            // and Company can therefore disagree when the source Company is null.
            target.CompanyId = source.CompanyId;
            if (source.Company != null)
            {
                if (target.Company == null)
                {
                    target.Company = new global::Belnero.Shared.Response.Company.ResponseCompany();
                }
                global::Belnero.Backend.GeneratedMappings.CompanyToResponseCompanyMappingExtensions_72C46BA1.ApplyToCompany(target.Company, source.Company);
            }
            target.MenuId = source.MenuId;
            // A null source Menu leaves target.Menu untouched rather than clearing it.
            if (source.Menu != null)
            {
                if (target.Menu == null)
                {
                    target.Menu = new global::Belnero.Shared.Response.Menu.ResponseMenu();
                }
                // The source Menu's Children must form an acyclic tree, because ApplyToMenu
                // recurses into them without tracking visited nodes.
                global::Belnero.Backend.GeneratedMappings.MenuToResponseMenuMappingExtensions_E2D16EAD.ApplyToMenu(target.Menu, source.Menu);
            }
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Menu.ResponseUserMenuRole from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Menu.ResponseUserMenuRole MapToResponseUserMenuRole(this global::Belnero.Backend.Domain.Entities.UserMenuRole source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            var target = new global::Belnero.Shared.Response.Menu.ResponseUserMenuRole();
            ApplyToUserMenuRole(target, source);
            return target;
        }
    }
}
