/*
 * Describes a fiscal document to save: its kind, direction and operation, the party, totals and
 * tax amounts, numbering, and storage keys for its files. Unset, it is an "Outbound" "Service"
 * "NFSe" in "BRL" from a "Manual" source, issued at construction time.
 */
namespace Belnero.Shared.Request.Fiscal
{
	public sealed class RequestFiscalDocument
	{
		public long Id { get; set; }
		public long? FiscalIntegrationProfileId { get; set; }
		public string DocumentKind { get; set; } = "NFSe";
		public string Direction { get; set; } = "Outbound";
		public string OperationType { get; set; } = "Service";
		public string SourceType { get; set; } = "Manual";
		public long? SourceId { get; set; }
		/// <summary>
		/// Optional links to a receivable or a payable; both are nullable, and nothing here stops a
		/// caller from setting both.
		/// </summary>
		public long? FinancialReceivableId { get; set; }
		public long? FinancialPayableId { get; set; }
		public string PartyName { get; set; } = string.Empty;
		public string? PartyDocument { get; set; }
		public string? PartyEmail { get; set; }
		public string Description { get; set; } = string.Empty;
		public decimal TotalAmount { get; set; }
		public DateTime IssueDate { get; set; } = DateTime.UtcNow;
		public string? DocumentNumber { get; set; }
		public string? Series { get; set; }
		public string? FiscalDocumentModel { get; set; }
		public string? Cfop { get; set; }
		public string? CstIcms { get; set; }
		/// <summary>
		/// Tax rates and amounts default to 0 and are not computed here from TotalAmount.
		/// </summary>
		public decimal IcmsRate { get; set; }
		public decimal IcmsBaseAmount { get; set; }
		public decimal IcmsAmount { get; set; }
		public decimal IpiBaseAmount { get; set; }
		public decimal IpiAmount { get; set; }
		public string? SpedFiscalDocumentStatusCode { get; set; }
		public string Currency { get; set; } = "BRL";
		public string? XmlStorageKey { get; set; }
		public string? DanfeStorageKey { get; set; }
		public string? ExternalId { get; set; }
		public string? Notes { get; set; }
	}
}
