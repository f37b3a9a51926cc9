/*
 * Describes one ledger entry: a single Amount posted against a debit account and a credit account,
 * both plain strings. Unset, it is a "Draft" in "BRL" from a "Manual" source, with entry and
 * competence dates taken from the clock at construction.
 */
namespace Belnero.Shared.Request.Fiscal
{
	public sealed class RequestAccountingLedgerEntry
	{
		public long Id { get; set; }
		public DateTime EntryDate { get; set; } = DateTime.UtcNow;
		public DateTime CompetenceDate { get; set; } = DateTime.UtcNow;
		public string Description { get; set; } = string.Empty;
		public string DebitAccount { get; set; } = string.Empty;
		public string CreditAccount { get; set; } = string.Empty;
		public decimal Amount { get; set; }
		public string Currency { get; set; } = "BRL";
		public string SourceType { get; set; } = "Manual";
		public long? SourceId { get; set; }
		public string? CostCenter { get; set; }
		public string Status { get; set; } = "Draft";
		public string? Notes { get; set; }
	}
}
