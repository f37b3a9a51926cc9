/*
 * Maps a WorkshopPriceTable entity to a ResponseWorkshopPriceTable by assigning its id, name,
 * segment, hourly rate, markup and discount percentages and default flag.
 * MapToResponseWorkshopPriceTable creates the response and delegates to ApplyToWorkshopPriceTable.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.WorkshopPriceTable -> Belnero.Shared.Response.Workshop.ResponseWorkshopPriceTable.
    /// </summary>
    public static class WorkshopPriceTableToResponseWorkshopPriceTableMappingExtensions_08CC4EB1
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToWorkshopPriceTable(this global::Belnero.Shared.Response.Workshop.ResponseWorkshopPriceTable target, global::Belnero.Backend.Domain.Entities.WorkshopPriceTable source)
        {
            // Both arguments are rejected before any assignment, with target checked first.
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
            target.Segment = source.Segment;
            // Rates and percentages are passed through as stored; no markup or discount is applied
            // to HourlyRate here.
            target.HourlyRate = source.HourlyRate;
            target.PartsMarkupPercent = source.PartsMarkupPercent;
            target.DefaultDiscountPercent = source.DefaultDiscountPercent;
            // IsDefault is assigned per table only. Nothing here checks that just one table is
            // marked default, so several responses can all carry true.
            target.IsDefault = source.IsDefault;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Workshop.ResponseWorkshopPriceTable from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Workshop.ResponseWorkshopPriceTable MapToResponseWorkshopPriceTable(this global::Belnero.Backend.Domain.Entities.WorkshopPriceTable source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // The response is fresh, so nothing from an earlier mapping carries over.
            var target = new global::Belnero.Shared.Response.Workshop.ResponseWorkshopPriceTable();
            ApplyToWorkshopPriceTable(target, source);
            return target;
        }
    }
}
