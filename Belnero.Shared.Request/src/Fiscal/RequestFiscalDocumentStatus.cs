/*
 * Updates the status of the fiscal document named by DocumentId, starting at
 * "PendingTransmission". It carries an optional status code and message, access key, protocol,
 * timestamps, storage keys and error text.
 */
namespace Belnero.Shared.Request.Fiscal
{
	public sealed class RequestFiscalDocumentStatus
	{
		public long DocumentId { get; set; }
		public string Status { get; set; } = "PendingTransmission";
		public string? FiscalStatusCode { get; set; }
		public string? FiscalStatusMessage { get; set; }
		public string? AccessKey { get; set; }
		public string? ProtocolNumber { get; set; }
		public DateTime? AuthorizedAt { get; set; }
		public DateTime? CanceledAt { get; set; }
		public string? XmlStorageKey { get; set; }
		public string? DanfeStorageKey { get; set; }
		public string? ExternalId { get; set; }
		public string? ErrorMessage { get; set; }
	}
}
