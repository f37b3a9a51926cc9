/*
 * Maps a UserPhone link into a ResponseUserPhone. UserId, PhoneId and PhoneType are assigned
 * directly, and the Phone object, when loaded, is filled by ApplyToPhone with its Id, Number and
 * Extension. MapToResponseUserPhone creates the response and calls ApplyToUserPhone for the actual
 * work.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.UserPhone -> Belnero.Shared.Response.User.ResponseUserPhone.
    /// </summary>
    public static class UserPhoneToResponseUserPhoneMappingExtensions_FBD34321
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToUserPhone(this global::Belnero.Shared.Response.User.ResponseUserPhone target, global::Belnero.Backend.Domain.Entities.UserPhone source)
        {
            // Target is validated first, so with both arguments null the exception names target.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // The ids are assigned even when the Phone navigation is null, so PhoneId can be set
            // while Phone stays absent.
            target.UserId = source.UserId;
            target.PhoneId = source.PhoneId;
            target.PhoneType = source.PhoneType;
            // An existing target Phone is overwritten in place instead of being replaced. With a
            // null source Phone, the target Phone keeps whatever it held before.
            if (source.Phone != null)
            {
                if (target.Phone == null)
                {
                    target.Phone = new global::Belnero.Shared.Response.User.ResponsePhone();
                }
                global::Belnero.Backend.GeneratedMappings.PhoneToResponsePhoneMappingExtensions_941A902D.ApplyToPhone(target.Phone, source.Phone);
            }
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.User.ResponseUserPhone from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.User.ResponseUserPhone MapToResponseUserPhone(this global::Belnero.Backend.Domain.Entities.UserPhone source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            var target = new global::Belnero.Shared.Response.User.ResponseUserPhone();
            ApplyToUserPhone(target, source);
            return target;
        }
    }
}
