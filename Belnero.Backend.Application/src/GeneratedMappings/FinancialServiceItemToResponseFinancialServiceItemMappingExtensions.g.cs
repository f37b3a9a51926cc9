using System;
using Belnero.Shared.Response.Finance;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class FinancialServiceItemToResponseFinancialServiceItemMappingExtensions_04E14422
    {
        public static void ApplyFromFinancialServiceItem(this ResponseFinancialServiceItem target, FinancialServiceItem source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.Code = source.Code;
            target.Name = source.Name;
            target.Category = source.Category;
            target.ItemType = source.ItemType;
            target.Description = source.Description;
            target.UnitPrice = source.UnitPrice;
            target.Currency = source.Currency;
            target.AutoGenerateReceivable = source.AutoGenerateReceivable;
            target.DisplayOrder = source.DisplayOrder;
        }

        public static ResponseFinancialServiceItem MapToResponseFinancialServiceItem(this FinancialServiceItem source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseFinancialServiceItem();
            target.ApplyFromFinancialServiceItem(source);
            return target;
        }

    }
}
