/*
 * Maps a Role entity to a ResponseRole with nine flat assignments and no nested objects.
 * ApplyToRole does the work and is also called from the user mapping for each role in a user's
 * Roles list. MapToResponseRole is the allocate-and-apply entry point.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.Role -> Belnero.Shared.Response.Role.ResponseRole.
    /// </summary>
    public static class RoleToResponseRoleMappingExtensions_3CFD1992
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToRole(this global::Belnero.Shared.Response.Role.ResponseRole target, global::Belnero.Backend.Domain.Entities.Role source)
        {
            // Argument checks come before any assignment, so a null argument leaves the target
            // unmodified.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // Values such as IsSystem and Category pass through as they stand; no defaults or
            // conversions are applied here.
            target.Id = source.Id;
            target.Active = source.Active;
            target.RegisterDate = source.RegisterDate;
            target.Name = source.Name;
            target.Code = source.Code;
            target.DisplayName = source.DisplayName;
            target.Description = source.Description;
            target.Category = source.Category;
            target.IsSystem = source.IsSystem;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Role.ResponseRole from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Role.ResponseRole MapToResponseRole(this global::Belnero.Backend.Domain.Entities.Role source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // Because it runs on a new object, the returned role reflects only the source, with no
            // leftovers from other calls.
            var target = new global::Belnero.Shared.Response.Role.ResponseRole();
            ApplyToRole(target, source);
            return target;
        }
    }
}
