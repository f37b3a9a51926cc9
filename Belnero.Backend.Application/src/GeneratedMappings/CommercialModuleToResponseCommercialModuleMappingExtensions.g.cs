using System;
using Belnero.Shared.Response.CommercialModules;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class CommercialModuleToResponseCommercialModuleMappingExtensions_16F03995
    {
        public static void ApplyFromCommercialModule(this ResponseCommercialModule target, CommercialModule source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.Code = source.Code;
            target.Name = source.Name;
            target.Description = source.Description;
            target.Category = source.Category;
            target.Icon = source.Icon;
            target.DisplayOrder = source.DisplayOrder;
            target.IsCore = source.IsCore;
            target.IsDefaultEnabled = source.IsDefaultEnabled;
            target.IsPublic = source.IsPublic;
            target.IsFeatured = source.IsFeatured;
            target.MonthlyPrice = source.MonthlyPrice;
            target.AnnualPrice = source.AnnualPrice;
        }

        public static ResponseCommercialModule MapToResponseCommercialModule(this CommercialModule source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseCommercialModule();
            target.ApplyFromCommercialModule(source);
            return target;
        }

    }
}
