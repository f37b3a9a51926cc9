using System;
using Belnero.Shared.Response.Commercial;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class CommercialServiceOrderToResponseCommercialServiceOrderMappingExtensions_1E3C4B2E
    {
        public static void ApplyFromCommercialServiceOrder(this ResponseCommercialServiceOrder target, CommercialServiceOrder source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.CustomerId = source.CustomerId;
            target.ContactId = source.ContactId;
            target.OpportunityId = source.OpportunityId;
            target.FinancialReceivableId = source.FinancialReceivableId;
            target.OrderNumber = source.OrderNumber;
            target.Title = source.Title;
            target.Description = source.Description;
            target.ServiceType = source.ServiceType;
            target.Priority = source.Priority;
            target.Status = source.Status;
            target.RequestedAt = source.RequestedAt;
            target.ScheduledAt = source.ScheduledAt;
            target.DueAt = source.DueAt;
            target.StartedAt = source.StartedAt;
            target.CompletedAt = source.CompletedAt;
            target.AssignedToUserId = source.AssignedToUserId;
            target.Location = source.Location;
            target.EstimatedAmount = source.EstimatedAmount;
            target.ActualAmount = source.ActualAmount;
            target.Currency = source.Currency;
            target.GenerateReceivable = source.GenerateReceivable;
            target.ReceivableDueDate = source.ReceivableDueDate;
            target.Resolution = source.Resolution;
            target.Notes = source.Notes;
        }

        public static ResponseCommercialServiceOrder MapToResponseCommercialServiceOrder(this CommercialServiceOrder source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseCommercialServiceOrder();
            target.ApplyFromCommercialServiceOrder(source);
            return target;
        }

    }
}
