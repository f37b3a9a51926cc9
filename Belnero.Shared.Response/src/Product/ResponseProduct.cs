namespace Belnero.Shared.Response.Product;

public class ResponseProduct
{
    public DateTimeOffset RegisterDate { get; set; }
    public bool Active { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public string? BarCode { get; set; }
    public Guid ProductIdentifier { get; set; }
}
