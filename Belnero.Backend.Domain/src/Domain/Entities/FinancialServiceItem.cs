/*
 * A priced service or item that a company offers, listed by DisplayOrder.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class FinancialServiceItem : BaseEntity
{
    public long CompanyId { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Category { get; set; } = "Service";
    public string ItemType { get; set; } = "Service";
    public string? Description { get; set; }
    public decimal UnitPrice { get; set; }
    public string Currency { get; set; } = "BRL";
    /// <summary>
    /// On by default, so a new item is flagged to generate receivables unless this is turned off.
    /// </summary>
    public bool AutoGenerateReceivable { get; set; } = true;
    public int DisplayOrder { get; set; }
}
