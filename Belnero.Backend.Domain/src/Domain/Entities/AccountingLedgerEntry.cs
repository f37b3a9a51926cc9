/*
 * One ledger line of a company that records a single Amount against a DebitAccount and a
 * CreditAccount, dated by both entry and competence. SourceType and SourceId point back to what
 * produced it, and default to Manual with no id.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class AccountingLedgerEntry : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public string EntryNumber { get; set; } = string.Empty;
    public string SourceType { get; set; } = "Manual";
    public long? SourceId { get; set; }
    public DateTime EntryDate { get; set; }
    public DateTime CompetenceDate { get; set; }
    public string Description { get; set; } = string.Empty;
    public string DebitAccount { get; set; } = string.Empty;
    public string CreditAccount { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public string Currency { get; set; } = "BRL";
    public string? CostCenter { get; set; }
    /// <summary>
    /// Starts as Draft; status is free text, not an enum.
    /// </summary>
    public string Status { get; set; } = "Draft";
    public string? Notes { get; set; }
}
