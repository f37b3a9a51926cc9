/*
 * Maps a WorkshopQuote entity onto a ResponseWorkshopQuote with twenty direct assignments and no
 * nested objects, so the customer, vehicle, mechanic and price table appear only as ids.
 * MapToResponseWorkshopQuote creates the response and delegates to ApplyToWorkshopQuote.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.WorkshopQuote -> Belnero.Shared.Response.Workshop.ResponseWorkshopQuote.
    /// </summary>
    public static class WorkshopQuoteToResponseWorkshopQuoteMappingExtensions_0E9110EF
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToWorkshopQuote(this global::Belnero.Shared.Response.Workshop.ResponseWorkshopQuote target, global::Belnero.Backend.Domain.Entities.WorkshopQuote source)
        {
            // Both guards fire before any assignment, so a null argument leaves the target
            // unchanged.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            target.Id = source.Id;
            target.QuoteNumber = source.QuoteNumber;
            // The related records are carried only as ids. No customer, vehicle, mechanic or price
            // table object is built here, so callers needing those have to map them separately.
            target.CustomerId = source.CustomerId;
            target.VehicleId = source.VehicleId;
            target.MechanicId = source.MechanicId;
            target.PriceTableId = source.PriceTableId;
            target.IssuedAt = source.IssuedAt;
            target.ValidUntil = source.ValidUntil;
            target.Status = source.Status;
            // The amounts, EstimatedCost and GrossProfit are assigned as stored; none is derived
            // here from the others. The response is therefore only as consistent as the source
            // entity.
            target.ServicesAmount = source.ServicesAmount;
            target.PartsAmount = source.PartsAmount;
            target.DiscountAmount = source.DiscountAmount;
            target.TotalAmount = source.TotalAmount;
            target.EstimatedCost = source.EstimatedCost;
            target.GrossProfit = source.GrossProfit;
            target.GenerateReceivable = source.GenerateReceivable;
            // ApprovalToken, DecisionAt, DecisionBy and Notes are assigned as they stand. Whatever
            // the source holds, including null for reference values, reaches the response.
            target.ApprovalToken = source.ApprovalToken;
            target.DecisionAt = source.DecisionAt;
            target.DecisionBy = source.DecisionBy;
            target.Notes = source.Notes;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Workshop.ResponseWorkshopQuote from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Workshop.ResponseWorkshopQuote MapToResponseWorkshopQuote(this global::Belnero.Backend.Domain.Entities.WorkshopQuote source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            var target = new global::Belnero.Shared.Response.Workshop.ResponseWorkshopQuote();
            ApplyToWorkshopQuote(target, source);
            return target;
        }
    }
}
