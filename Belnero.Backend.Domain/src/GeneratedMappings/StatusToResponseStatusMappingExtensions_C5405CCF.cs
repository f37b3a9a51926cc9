/*
 * Fills a ResponseStatus from a Status entity through five direct assignments. MapToResponseStatus
 * creates the response and delegates to ApplyToStatus, which holds the only copy of the assignment
 * list.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.Status -> Belnero.Shared.Response.User.ResponseStatus.
    /// </summary>
    public static class StatusToResponseStatusMappingExtensions_C5405CCF
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToStatus(this global::Belnero.Shared.Response.User.ResponseStatus target, global::Belnero.Backend.Domain.Entities.Status source)
        {
            // Target is validated first, so if both arguments are null the thrown exception names
            // target.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // Every listed property is overwritten on each call. Applying a second source to the
            // same response therefore leaves no trace of the first for these five fields.
            target.Id = source.Id;
            target.Code = source.Code;
            target.Name = source.Name;
            target.Description = source.Description;
            target.Active = source.Active;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.User.ResponseStatus from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.User.ResponseStatus MapToResponseStatus(this global::Belnero.Backend.Domain.Entities.Status source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            var target = new global::Belnero.Shared.Response.User.ResponseStatus();
            ApplyToStatus(target, source);
            return target;
        }
    }
}
