using System;
using Belnero.Shared.Response.Finance;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class FinancialPayablePaymentToResponseFinancialPayablePaymentMappingExtensions_B06E4DD8
    {
        public static void ApplyFromFinancialPayablePayment(this ResponseFinancialPayablePayment target, FinancialPayablePayment source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.PaidAt = source.PaidAt;
            target.Amount = source.Amount;
            target.Method = source.Method;
            target.Reference = source.Reference;
            target.Notes = source.Notes;
        }

        public static ResponseFinancialPayablePayment MapToResponseFinancialPayablePayment(this FinancialPayablePayment source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseFinancialPayablePayment();
            target.ApplyFromFinancialPayablePayment(source);
            return target;
        }

    }
}
