/*
 * Maps a Product entity onto a ResponseProduct by assigning six properties directly.
 * MapToResponseProduct creates the response and routes through ApplyToProduct, so the null checks
 * and assignments live in one place.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.Product -> Belnero.Shared.Response.Product.ResponseProduct.
    /// </summary>
    public static class ProductToResponseProductMappingExtensions_A05F9931
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToProduct(this global::Belnero.Shared.Response.Product.ResponseProduct target, global::Belnero.Backend.Domain.Entities.Product source)
        {
            // Both arguments are rejected up front, so no property is written when either is null.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // Only RegisterDate, Active, Name, Description, BarCode and ProductIdentifier are
            // written. Any other member of the response keeps its prior value, or its default when
            // reached through MapToResponseProduct.
            target.RegisterDate = source.RegisterDate;
            target.Active = source.Active;
            target.Name = source.Name;
            target.Description = source.Description;
            target.BarCode = source.BarCode;
            target.ProductIdentifier = source.ProductIdentifier;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Product.ResponseProduct from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Product.ResponseProduct MapToResponseProduct(this global::Belnero.Backend.Domain.Entities.Product source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // A fresh response per call means callers never share the returned object with an
            // earlier mapping.
            var target = new global::Belnero.Shared.Response.Product.ResponseProduct();
            ApplyToProduct(target, source);
            return target;
        }
    }
}
