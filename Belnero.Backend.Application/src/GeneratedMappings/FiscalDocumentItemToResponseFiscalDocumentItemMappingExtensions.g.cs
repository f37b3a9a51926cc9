using System;
using Belnero.Shared.Response.Fiscal;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class FiscalDocumentItemToResponseFiscalDocumentItemMappingExtensions_4C56ED38
    {
        public static void ApplyFromFiscalDocumentItem(this ResponseFiscalDocumentItem target, FiscalDocumentItem source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.ItemNumber = source.ItemNumber;
            target.ProductCode = source.ProductCode;
            target.Ean = source.Ean;
            target.Description = source.Description;
            target.Ncm = source.Ncm;
            target.Cest = source.Cest;
            target.Cfop = source.Cfop;
            target.IcmsCst = source.IcmsCst;
            target.IcmsCsosn = source.IcmsCsosn;
            target.IpiCst = source.IpiCst;
            target.Unit = source.Unit;
            target.Quantity = source.Quantity;
            target.UnitAmount = source.UnitAmount;
            target.TotalAmount = source.TotalAmount;
            target.IcmsBaseAmount = source.IcmsBaseAmount;
            target.IcmsRate = source.IcmsRate;
            target.IcmsAmount = source.IcmsAmount;
            target.IpiBaseAmount = source.IpiBaseAmount;
            target.IpiRate = source.IpiRate;
            target.IpiAmount = source.IpiAmount;
            target.PisAmount = source.PisAmount;
            target.CofinsAmount = source.CofinsAmount;
        }

        public static ResponseFiscalDocumentItem MapToResponseFiscalDocumentItem(this FiscalDocumentItem source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseFiscalDocumentItem();
            target.ApplyFromFiscalDocumentItem(source);
            return target;
        }

    }
}
