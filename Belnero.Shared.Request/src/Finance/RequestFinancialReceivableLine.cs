/*
 * Receivable line payload. Quantity defaults to 1 when omitted; the service item and source
 * references are optional.
 */
namespace Belnero.Shared.Request.Finance;

public sealed class RequestFinancialReceivableLine
{
    public long? ServiceItemId { get; set; }
    public string Description { get; set; } = string.Empty;
    public decimal Quantity { get; set; } = 1m;
    public decimal UnitAmount { get; set; }
    public string? SourceType { get; set; }
    public long? SourceId { get; set; }
}
