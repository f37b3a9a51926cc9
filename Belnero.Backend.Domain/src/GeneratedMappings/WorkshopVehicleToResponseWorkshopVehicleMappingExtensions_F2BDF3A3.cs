/*
 * Maps a WorkshopVehicle entity onto a ResponseWorkshopVehicle by assigning ten properties one to
 * one, with the owning customer carried only as CustomerId. MapToResponseWorkshopVehicle allocates
 * the response and calls ApplyToWorkshopVehicle, which holds the checks and assignments.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.WorkshopVehicle -> Belnero.Shared.Response.Workshop.ResponseWorkshopVehicle.
    /// </summary>
    public static class WorkshopVehicleToResponseWorkshopVehicleMappingExtensions_F2BDF3A3
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToWorkshopVehicle(this global::Belnero.Shared.Response.Workshop.ResponseWorkshopVehicle target, global::Belnero.Backend.Domain.Entities.WorkshopVehicle source)
        {
            // Both arguments are checked before any write, target first, so a failed call leaves
            // the target untouched.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            target.Id = source.Id;
            // CustomerId is passed as a plain id; no customer object is looked up or attached
            // here.
            target.CustomerId = source.CustomerId;
            target.Plate = source.Plate;
            target.Brand = source.Brand;
            target.Model = source.Model;
            // Year and Mileage are assigned without range checks, so values such as zero reach the
            // response unchanged.
            target.Year = source.Year;
            target.Segment = source.Segment;
            target.Vin = source.Vin;
            target.Mileage = source.Mileage;
            target.Notes = source.Notes;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Workshop.ResponseWorkshopVehicle from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Workshop.ResponseWorkshopVehicle MapToResponseWorkshopVehicle(this global::Belnero.Backend.Domain.Entities.WorkshopVehicle source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // A fresh response per call keeps results from separate calls apart.
            var target = new global::Belnero.Shared.Response.Workshop.ResponseWorkshopVehicle();
            ApplyToWorkshopVehicle(target, source);
            return target;
        }
    }
}
