/*
 * Maps a UserOwner entity onto a ResponseUserOwner by assigning Name, Email and UserIdentifier.
 * MapToResponseUserOwner allocates the response and delegates to ApplyToUserOwner, so both paths
 * share one set of checks and assignments.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.UserOwner -> Belnero.Shared.Response.User.ResponseUserOwner.
    /// </summary>
    public static class UserOwnerToResponseUserOwnerMappingExtensions_23666D05
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToUserOwner(this global::Belnero.Shared.Response.User.ResponseUserOwner target, global::Belnero.Backend.Domain.Entities.UserOwner source)
        {
            // Either null argument throws before anything is written, with target checked first.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // Only these three properties are written. Any other response member keeps its
            // previous value, or its default when the response was created by
            // MapToResponseUserOwner.
            target.Name = source.Name;
            target.Email = source.Email;
            target.UserIdentifier = source.UserIdentifier;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.User.ResponseUserOwner from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.User.ResponseUserOwner MapToResponseUserOwner(this global::Belnero.Backend.Domain.Entities.UserOwner source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // Each call returns a new object, so results from separate calls are independent.
            var target = new global::Belnero.Shared.Response.User.ResponseUserOwner();
            ApplyToUserOwner(target, source);
            return target;
        }
    }
}
