namespace Belnero.Shared.Response.Fiscal;

public sealed class ResponseAccountingLedgerEntry
{
    public long Id { get; set; }
    public string EntryNumber { get; set; } = string.Empty;
    public string SourceType { get; set; } = string.Empty;
    public long? SourceId { get; set; }
    public DateTime EntryDate { get; set; }
    public DateTime CompetenceDate { get; set; }
    public string Description { get; set; } = string.Empty;
    public string DebitAccount { get; set; } = string.Empty;
    public string CreditAccount { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public string Currency { get; set; } = string.Empty;
    public string? CostCenter { get; set; }
    public string Status { get; set; } = string.Empty;
    public string? Notes { get; set; }
}
