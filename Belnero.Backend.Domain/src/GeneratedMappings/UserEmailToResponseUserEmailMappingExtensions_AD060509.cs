/*
 * Maps a UserEmail link into a ResponseUserEmail. The two ids and EmailType are assigned directly,
 * and the Email object, when present, is filled through ApplyToEmail. MapToResponseUserEmail only
 * allocates the response and calls ApplyToUserEmail.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.UserEmail -> Belnero.Shared.Response.User.ResponseUserEmail.
    /// </summary>
    public static class UserEmailToResponseUserEmailMappingExtensions_AD060509
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToUserEmail(this global::Belnero.Shared.Response.User.ResponseUserEmail target, global::Belnero.Backend.Domain.Entities.UserEmail source)
        {
            // Validation precedes every assignment, so a rejected call writes nothing to the
            // target.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // EmailId is assigned independently of Email, so it is set even when the Email
            // navigation is not loaded.
            target.UserId = source.UserId;
            target.EmailId = source.EmailId;
            target.EmailType = source.EmailType;
            // With a null source Email, the target Email is neither cleared nor replaced.
            // Otherwise an existing target Email is reused, or a missing one is created before
            // ApplyToEmail fills it.
            if (source.Email != null)
            {
                if (target.Email == null)
                {
                    target.Email = new global::Belnero.Shared.Response.User.ResponseEmail();
                }
                global::Belnero.Backend.GeneratedMappings.EmailToResponseEmailMappingExtensions_3895F961.ApplyToEmail(target.Email, source.Email);
            }
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.User.ResponseUserEmail from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.User.ResponseUserEmail MapToResponseUserEmail(this global::Belnero.Backend.Domain.Entities.UserEmail source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            var target = new global::Belnero.Shared.Response.User.ResponseUserEmail();
            ApplyToUserEmail(target, source);
            return target;
        }
    }
}
