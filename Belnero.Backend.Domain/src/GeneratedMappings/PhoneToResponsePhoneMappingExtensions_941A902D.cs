using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.Phone -> Belnero.Shared.Response.User.ResponsePhone.
    /// </summary>
    public static class PhoneToResponsePhoneMappingExtensions_941A902D
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToPhone(this global::Belnero.Shared.Response.User.ResponsePhone target, global::Belnero.Backend.Domain.Entities.Phone source)
        {
            // Both arguments are checked before any field is written, so a failure leaves the
            // target unchanged.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // All three fields are overwritten unconditionally; a null Extension in the source
            // clears the target's.
            target.Id = source.Id;
            target.Number = source.Number;
            target.Extension = source.Extension;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.User.ResponsePhone from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.User.ResponsePhone MapToResponsePhone(this global::Belnero.Backend.Domain.Entities.Phone source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // This is also the per-item path used when phone lists and UserPhone links are mapped.
            var target = new global::Belnero.Shared.Response.User.ResponsePhone();
            ApplyToPhone(target, source);
            return target;
        }
    }
}
