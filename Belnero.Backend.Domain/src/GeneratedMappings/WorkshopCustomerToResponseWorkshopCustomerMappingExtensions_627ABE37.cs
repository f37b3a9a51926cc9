/*
 * Maps a WorkshopCustomer entity to a ResponseWorkshopCustomer with seven direct assignments and
 * no nested objects. MapToResponseWorkshopCustomer creates the response and calls
 * ApplyToWorkshopCustomer, which holds the only assignment list.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.WorkshopCustomer -> Belnero.Shared.Response.Workshop.ResponseWorkshopCustomer.
    /// </summary>
    public static class WorkshopCustomerToResponseWorkshopCustomerMappingExtensions_627ABE37
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToWorkshopCustomer(this global::Belnero.Shared.Response.Workshop.ResponseWorkshopCustomer target, global::Belnero.Backend.Domain.Entities.WorkshopCustomer source)
        {
            // Both guards run before any write, so a null argument leaves the target unchanged.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            target.Id = source.Id;
            target.Name = source.Name;
            target.Type = source.Type;
            // Document, Email and Phone are plain assignments here with no nested Apply call,
            // unlike the Document and Phones handling in the user mapping.
            target.Document = source.Document;
            target.Email = source.Email;
            target.Phone = source.Phone;
            target.Notes = source.Notes;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Workshop.ResponseWorkshopCustomer from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Workshop.ResponseWorkshopCustomer MapToResponseWorkshopCustomer(this global::Belnero.Backend.Domain.Entities.WorkshopCustomer source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // A new response per call keeps results from separate calls independent of each other.
            var target = new global::Belnero.Shared.Response.Workshop.ResponseWorkshopCustomer();
            ApplyToWorkshopCustomer(target, source);
            return target;
        }
    }
}
