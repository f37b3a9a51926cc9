using System;
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Response.Finance;

namespace Belnero.Backend.GeneratedMappings
{
    public static class FinancialReceivableLineToResponseFinancialReceivableLineMappingExtensions_E14A0034
    {
        public static void ApplyFromFinancialReceivableLine(this ResponseFinancialReceivableLine target, FinancialReceivableLine source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.ServiceItemId = source.ServiceItemId;
            target.Description = source.Description;
            target.Quantity = source.Quantity;
            target.UnitAmount = source.UnitAmount;
            target.TotalAmount = source.TotalAmount;
            target.SourceType = source.SourceType;
            target.SourceId = source.SourceId;
        }

        public static ResponseFinancialReceivableLine MapToResponseFinancialReceivableLine(this FinancialReceivableLine source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseFinancialReceivableLine();
            target.ApplyFromFinancialReceivableLine(source);
            return target;
        }

    }
}
