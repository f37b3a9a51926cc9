/*
 * A product entity that the mapping generator pairs with the request and response product types
 * through the attributes below.
 */
using Belnero.Shared.Request.Product;
using Belnero.Shared.Response.Product;

namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// The database context maps this entity to the products table.
/// </summary>
[MapFrom(typeof(RequestProduct))]
[MapTo(typeof(ResponseProduct))]
public class Product : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string BarCode { get; set; } = string.Empty;
    public Guid ProductIdentifier { get; set; }
}
