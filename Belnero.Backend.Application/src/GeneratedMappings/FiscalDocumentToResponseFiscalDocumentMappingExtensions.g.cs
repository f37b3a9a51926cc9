using System;
using System.Collections.Generic;
using Belnero.Shared.Response.Fiscal;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class FiscalDocumentToResponseFiscalDocumentMappingExtensions_B7287922
    {
        public static void ApplyFromFiscalDocument(this ResponseFiscalDocument target, FiscalDocument source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.FiscalIntegrationProfileId = source.FiscalIntegrationProfileId;
            target.DocumentKind = source.DocumentKind;
            target.Direction = source.Direction;
            target.OperationType = source.OperationType;
            target.SourceType = source.SourceType;
            target.SourceId = source.SourceId;
            target.FinancialReceivableId = source.FinancialReceivableId;
            target.FinancialPayableId = source.FinancialPayableId;
            target.PartyName = source.PartyName;
            target.PartyDocument = source.PartyDocument;
            target.PartyEmail = source.PartyEmail;
            target.Description = source.Description;
            target.TotalAmount = source.TotalAmount;
            target.Currency = source.Currency;
            target.Status = source.Status;
            target.FiscalStatusCode = source.FiscalStatusCode;
            target.FiscalStatusMessage = source.FiscalStatusMessage;
            target.AccessKey = source.AccessKey;
            target.ProtocolNumber = source.ProtocolNumber;
            target.DocumentNumber = source.DocumentNumber;
            target.Series = source.Series;
            target.FiscalDocumentModel = source.FiscalDocumentModel;
            target.Cfop = source.Cfop;
            target.CstIcms = source.CstIcms;
            target.IcmsRate = source.IcmsRate;
            target.IcmsBaseAmount = source.IcmsBaseAmount;
            target.IcmsAmount = source.IcmsAmount;
            target.IpiBaseAmount = source.IpiBaseAmount;
            target.IpiAmount = source.IpiAmount;
            target.SpedFiscalDocumentStatusCode = source.SpedFiscalDocumentStatusCode;
            target.IssueDate = source.IssueDate;
            target.AuthorizedAt = source.AuthorizedAt;
            target.CanceledAt = source.CanceledAt;
            target.XmlStorageKey = source.XmlStorageKey;
            target.DanfeStorageKey = source.DanfeStorageKey;
            target.ExternalId = source.ExternalId;
            target.ErrorMessage = source.ErrorMessage;
            target.Notes = source.Notes;
            if (source.Items != null) {
                var __items_L9 = new List<ResponseFiscalDocumentItem>();
                foreach (var item in source.Items) {
                    if (item == null) continue;
                    var __generated = new ResponseFiscalDocumentItem();
                    __generated.ApplyFromFiscalDocumentItem(item);
                    __items_L9.Add(__generated);
                }
                target.Items = __items_L9;
            }
        }

        public static ResponseFiscalDocument MapToResponseFiscalDocument(this FiscalDocument source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseFiscalDocument();
            target.ApplyFromFiscalDocument(source);
            return target;
        }

    }
}
