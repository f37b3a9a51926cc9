/*
 * Maps a WorkshopQuoteLine entity to a ResponseWorkshopQuoteLine through seventeen direct
 * assignments covering the line's item references, quantity, hours, pricing, discount, totals and
 * audit fields. MapToResponseWorkshopQuoteLine allocates the response and calls
 * ApplyToWorkshopQuoteLine, which holds the only assignment list.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.WorkshopQuoteLine -> Belnero.Shared.Response.Workshop.ResponseWorkshopQuoteLine.
    /// </summary>
    public static class WorkshopQuoteLineToResponseWorkshopQuoteLineMappingExtensions_361505C7
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToWorkshopQuoteLine(this global::Belnero.Shared.Response.Workshop.ResponseWorkshopQuoteLine target, global::Belnero.Backend.Domain.Entities.WorkshopQuoteLine source)
        {
            // Target is checked before source, so when both are null the exception names target
            // and nothing is written.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            target.Id = source.Id;
            target.ItemType = source.ItemType;
            // ServiceId and ProductId are both assigned whatever ItemType holds. This mapping does
            // not check that only the one matching the item type is set.
            target.ServiceId = source.ServiceId;
            target.ProductId = source.ProductId;
            target.Description = source.Description;
            target.Quantity = source.Quantity;
            target.StandardHours = source.StandardHours;
            target.HourlyRate = source.HourlyRate;
            target.UnitCost = source.UnitCost;
            target.UnitPrice = source.UnitPrice;
            target.MarkupPercent = source.MarkupPercent;
            target.DiscountPercent = source.DiscountPercent;
            target.DiscountAmount = source.DiscountAmount;
            // TotalAmount, DeviationPercent and the other amounts are taken as stored on the
            // source. Nothing is recomputed from Quantity, UnitPrice or the discounts, so the
            // response shows exactly the persisted figures.
            target.TotalAmount = source.TotalAmount;
            target.BenchmarkAmount = source.BenchmarkAmount;
            target.DeviationPercent = source.DeviationPercent;
            target.AuditStatus = source.AuditStatus;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Workshop.ResponseWorkshopQuoteLine from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Workshop.ResponseWorkshopQuoteLine MapToResponseWorkshopQuoteLine(this global::Belnero.Backend.Domain.Entities.WorkshopQuoteLine source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            var target = new global::Belnero.Shared.Response.Workshop.ResponseWorkshopQuoteLine();
            ApplyToWorkshopQuoteLine(target, source);
            return target;
        }
    }
}
