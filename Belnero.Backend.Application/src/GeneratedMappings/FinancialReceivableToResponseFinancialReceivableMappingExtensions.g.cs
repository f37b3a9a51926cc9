using System;
using System.Collections.Generic;
using Belnero.Shared.Response.Finance;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class FinancialReceivableToResponseFinancialReceivableMappingExtensions_C2D582B4
    {
        public static void ApplyFromFinancialReceivable(this ResponseFinancialReceivable target, FinancialReceivable source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.ReceivableNumber = source.ReceivableNumber;
            target.SourceType = source.SourceType;
            target.SourceId = source.SourceId;
            target.CustomerType = source.CustomerType;
            target.CustomerId = source.CustomerId;
            target.CustomerName = source.CustomerName;
            target.CustomerDocument = source.CustomerDocument;
            target.IssueDate = source.IssueDate;
            target.DueDate = source.DueDate;
            target.Description = source.Description;
            target.Status = source.Status;
            target.Currency = source.Currency;
            target.TotalAmount = source.TotalAmount;
            target.PaidAmount = source.PaidAmount;
            target.BalanceAmount = source.BalanceAmount;
            target.PaymentTerms = source.PaymentTerms;
            target.Notes = source.Notes;
            if (source.Lines != null) {
                var __items_L9 = new List<ResponseFinancialReceivableLine>();
                foreach (var item in source.Lines) {
                    if (item == null) continue;
                    var __generated = new ResponseFinancialReceivableLine();
                    __generated.ApplyFromFinancialReceivableLine(item);
                    __items_L9.Add(__generated);
                }
                target.Lines = __items_L9;
            }
            if (source.Payments != null) {
                var __items_L10 = new List<ResponseFinancialPayment>();
                foreach (var item in source.Payments) {
                    if (item == null) continue;
                    var __generated = new ResponseFinancialPayment();
                    __generated.ApplyFromFinancialPayment(item);
                    __items_L10.Add(__generated);
                }
                target.Payments = __items_L10;
            }
        }

        public static ResponseFinancialReceivable MapToResponseFinancialReceivable(this FinancialReceivable source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseFinancialReceivable();
            target.ApplyFromFinancialReceivable(source);
            return target;
        }

    }
}
