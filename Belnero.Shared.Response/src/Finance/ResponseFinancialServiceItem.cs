namespace Belnero.Shared.Response.Finance;

public sealed class ResponseFinancialServiceItem
{
    public long Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public string ItemType { get; set; } = string.Empty;
    public string? Description { get; set; }
    public decimal UnitPrice { get; set; }
    public string Currency { get; set; } = string.Empty;
    public bool AutoGenerateReceivable { get; set; }
    public int DisplayOrder { get; set; }
}
