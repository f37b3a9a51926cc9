/*
 * Service item payload. Code and name default to empty, UnitPrice is a decimal,
 * AutoGenerateReceivable defaults to true, and DisplayOrder defaults to 0.
 */
namespace Belnero.Shared.Request.Finance;

public sealed class RequestFinancialServiceItem
{
    public long Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Category { get; set; }
    public string? ItemType { get; set; }
    public string? Description { get; set; }
    public decimal UnitPrice { get; set; }
    public string? Currency { get; set; }
    public bool AutoGenerateReceivable { get; set; } = true;
    public int DisplayOrder { get; set; }
}
