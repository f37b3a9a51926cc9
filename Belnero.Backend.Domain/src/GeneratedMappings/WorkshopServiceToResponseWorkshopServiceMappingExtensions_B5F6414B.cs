/*
 * Maps a WorkshopService entity to a ResponseWorkshopService with eleven direct assignments and no
 * nested objects. MapToResponseWorkshopService allocates the response and routes through
 * ApplyToWorkshopService, so both entry points share the same checks.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.WorkshopService -> Belnero.Shared.Response.Workshop.ResponseWorkshopService.
    /// </summary>
    public static class WorkshopServiceToResponseWorkshopServiceMappingExtensions_B5F6414B
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToWorkshopService(this global::Belnero.Shared.Response.Workshop.ResponseWorkshopService target, global::Belnero.Backend.Domain.Entities.WorkshopService source)
        {
            // Target is validated before source, so with both null the exception names target, and
            // a rejected call writes nothing.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            target.Id = source.Id;
            target.Code = source.Code;
            target.Name = source.Name;
            target.Category = source.Category;
            target.Segment = source.Segment;
            // Brand, Model and Segment pass through unchanged; this mapping does no lookup or
            // normalisation on them.
            target.Brand = source.Brand;
            target.Model = source.Model;
            // StandardHours is assigned as stored and is not scaled by Complexity or anything else
            // here.
            target.StandardHours = source.StandardHours;
            target.Complexity = source.Complexity;
            target.Source = source.Source;
            target.Notes = source.Notes;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Workshop.ResponseWorkshopService from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Workshop.ResponseWorkshopService MapToResponseWorkshopService(this global::Belnero.Backend.Domain.Entities.WorkshopService source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // Each call returns a new response, independent of any earlier result.
            var target = new global::Belnero.Shared.Response.Workshop.ResponseWorkshopService();
            ApplyToWorkshopService(target, source);
            return target;
        }
    }
}
