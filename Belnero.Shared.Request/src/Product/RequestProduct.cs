/*
 * Product payload with name, description, barcode, an identifying Guid and a registration
 * timestamp with offset.
 */
namespace Belnero.Shared.Request.Product;

public class RequestProduct
{
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string BarCode { get; set; } = string.Empty;
    public Guid ProductIdentifier { get; set; }
    public DateTimeOffset RegisterDate { get; set; }
}
