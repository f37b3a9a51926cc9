using System;
using Belnero.Shared.Response.Finance;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class FinancialPaymentToResponseFinancialPaymentMappingExtensions_6F571232
    {
        public static void ApplyFromFinancialPayment(this ResponseFinancialPayment target, FinancialPayment source)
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

        public static ResponseFinancialPayment MapToResponseFinancialPayment(this FinancialPayment source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseFinancialPayment();
            target.ApplyFromFinancialPayment(source);
            return target;
        }

    }
}
