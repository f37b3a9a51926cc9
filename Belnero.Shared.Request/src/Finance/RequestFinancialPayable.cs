/*
 * Shapes a payable: a header naming the vendor, dates and classification, plus a list of priced
 * lines. A separate payment record points back to it by PayableId. The header carries no amount of
 * its own; amounts sit on the lines and on each payment.
 */
namespace Belnero.Shared.Request.Finance
{
	public sealed class RequestFinancialPayable
	{
		public long Id { get; set; }
		public string SourceType { get; set; } = "Manual";
		public long? SourceId { get; set; }
		public string VendorType { get; set; } = "Supplier";
		public long? VendorId { get; set; }
		public string VendorName { get; set; } = string.Empty;
		public string? VendorDocument { get; set; }
		/// <summary>
		/// Both dates take the clock when the object is built, so a payable whose dates are omitted
		/// is issued and due at that moment.
		/// </summary>
		public DateTime IssueDate { get; set; } = DateTime.UtcNow;
		public DateTime DueDate { get; set; } = DateTime.UtcNow;
		public DateTime? CompetenceDate { get; set; }
		public string Description { get; set; } = string.Empty;
		public string Currency { get; set; } = "BRL";
		public string? FiscalDocumentNumber { get; set; }
		public string? PaymentTerms { get; set; }
		public string? CostCenter { get; set; }
		public string? Category { get; set; }
		public string? Notes { get; set; }
		public List<RequestFinancialPayableLine> Lines { get; set; } = new();
	}

	public sealed class RequestFinancialPayableLine
	{
		public string Description { get; set; } = string.Empty;
		public decimal Quantity { get; set; } = 1m;
		public decimal UnitAmount { get; set; }
		/// <summary>
		/// Line-level cost center, category and source are nullable alongside the header's own, so
		/// a line may leave them unset.
		/// </summary>
		public string? CostCenter { get; set; }
		public string? Category { get; set; }
		public string? SourceType { get; set; }
		public long? SourceId { get; set; }
	}

	public sealed class RequestFinancialPayablePayment
	{
		public long PayableId { get; set; }
		public DateTime PaidAt { get; set; } = DateTime.UtcNow;
		public decimal Amount { get; set; }
		/// <summary>
		/// Unset, a payment is dated at construction, has an amount of 0 and uses "Pix".
		/// </summary>
		public string Method { get; set; } = "Pix";
		public string? Reference { get; set; }
		public string? Notes { get; set; }
	}
}
