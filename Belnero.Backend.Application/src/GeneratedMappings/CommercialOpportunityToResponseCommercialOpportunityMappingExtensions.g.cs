using System;
using Belnero.Shared.Response.Commercial;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class CommercialOpportunityToResponseCommercialOpportunityMappingExtensions_BEF8CF7C
    {
        public static void ApplyFromCommercialOpportunity(this ResponseCommercialOpportunity target, CommercialOpportunity source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.CustomerId = source.CustomerId;
            target.ContactId = source.ContactId;
            target.OpportunityNumber = source.OpportunityNumber;
            target.Title = source.Title;
            target.Stage = source.Stage;
            target.Source = source.Source;
            target.Probability = source.Probability;
            target.EstimatedAmount = source.EstimatedAmount;
            target.Currency = source.Currency;
            target.ExpectedCloseDate = source.ExpectedCloseDate;
            target.ClosedAt = source.ClosedAt;
            target.LostReason = source.LostReason;
            target.Description = source.Description;
            target.NextStep = source.NextStep;
            target.Notes = source.Notes;
        }

        public static ResponseCommercialOpportunity MapToResponseCommercialOpportunity(this CommercialOpportunity source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseCommercialOpportunity();
            target.ApplyFromCommercialOpportunity(source);
            return target;
        }

    }
}
