/*
 * Fills a ResponseWorkshopMechanic from a WorkshopMechanic entity through five direct assignments.
 * MapToResponseWorkshopMechanic allocates the response and routes through ApplyToWorkshopMechanic,
 * so the checks and assignments exist once.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.WorkshopMechanic -> Belnero.Shared.Response.Workshop.ResponseWorkshopMechanic.
    /// </summary>
    public static class WorkshopMechanicToResponseWorkshopMechanicMappingExtensions_A17E0943
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToWorkshopMechanic(this global::Belnero.Shared.Response.Workshop.ResponseWorkshopMechanic target, global::Belnero.Backend.Domain.Entities.WorkshopMechanic source)
        {
            // Validation precedes assignment, and target is checked first, so with both arguments
            // null the exception names target.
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
            target.Specialty = source.Specialty;
            // CommissionPercent and ProductivityTargetPercent pass through unchanged. No range
            // check is made, so a value above 100 or below zero in the source reaches the response
            // as is.
            target.CommissionPercent = source.CommissionPercent;
            target.ProductivityTargetPercent = source.ProductivityTargetPercent;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Workshop.ResponseWorkshopMechanic from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Workshop.ResponseWorkshopMechanic MapToResponseWorkshopMechanic(this global::Belnero.Backend.Domain.Entities.WorkshopMechanic source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // Callers get a new object each time, never one shared with an earlier result.
            var target = new global::Belnero.Shared.Response.Workshop.ResponseWorkshopMechanic();
            ApplyToWorkshopMechanic(target, source);
            return target;
        }
    }
}
