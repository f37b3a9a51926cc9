using System;
using System.Collections.Generic;
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Response.Finance;

namespace Belnero.Backend.GeneratedMappings
{
    public static class FinancialPayableToResponseFinancialPayableMappingExtensions_D12C750E
    {
        public static void ApplyFromFinancialPayable(this ResponseFinancialPayable target, FinancialPayable source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.PayableNumber = source.PayableNumber;
            target.SourceType = source.SourceType;
            target.SourceId = source.SourceId;
            target.VendorType = source.VendorType;
            target.VendorId = source.VendorId;
            target.VendorName = source.VendorName;
            target.VendorDocument = source.VendorDocument;
            target.FiscalDocumentNumber = source.FiscalDocumentNumber;
            target.IssueDate = source.IssueDate;
            target.DueDate = source.DueDate;
            target.CompetenceDate = source.CompetenceDate;
            target.Description = source.Description;
            target.Status = source.Status;
            target.Currency = source.Currency;
            target.TotalAmount = source.TotalAmount;
            target.PaidAmount = source.PaidAmount;
            target.BalanceAmount = source.BalanceAmount;
            target.PaymentTerms = source.PaymentTerms;
            target.CostCenter = source.CostCenter;
            target.Category = source.Category;
            target.Notes = source.Notes;
            if (source.Lines != null) {
                var __items_L9 = new List<ResponseFinancialPayableLine>();
                foreach (var item in source.Lines) {
                    if (item == null) continue;
                    var __generated = new ResponseFinancialPayableLine();
                    __generated.ApplyFromFinancialPayableLine(item);
                    __items_L9.Add(__generated);
                }
                target.Lines = __items_L9;
            }
            if (source.Payments != null) {
                var __items_L10 = new List<ResponseFinancialPayablePayment>();
                foreach (var item in source.Payments) {
                    if (item == null) continue;
                    var __generated = new ResponseFinancialPayablePayment();
                    __generated.ApplyFromFinancialPayablePayment(item);
                    __items_L10.Add(__generated);
                }
                target.Payments = __items_L10;
            }
        }

        public static ResponseFinancialPayable MapToResponseFinancialPayable(this FinancialPayable source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseFinancialPayable();
            target.ApplyFromFinancialPayable(source);
            return target;
        }

    }
}
