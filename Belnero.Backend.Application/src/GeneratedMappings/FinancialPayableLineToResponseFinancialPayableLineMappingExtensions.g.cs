using System;
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Response.Finance;

namespace Belnero.Backend.GeneratedMappings
{
    public static class FinancialPayableLineToResponseFinancialPayableLineMappingExtensions_0D455B86
    {
        public static void ApplyFromFinancialPayableLine(this ResponseFinancialPayableLine target, FinancialPayableLine source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.Description = source.Description;
            target.Quantity = source.Quantity;
            target.UnitAmount = source.UnitAmount;
            target.TotalAmount = source.TotalAmount;
            target.CostCenter = source.CostCenter;
            target.Category = source.Category;
            target.SourceType = source.SourceType;
            target.SourceId = source.SourceId;
        }

        public static ResponseFinancialPayableLine MapToResponseFinancialPayableLine(this FinancialPayableLine source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseFinancialPayableLine();
            target.ApplyFromFinancialPayableLine(source);
            return target;
        }

    }
}
