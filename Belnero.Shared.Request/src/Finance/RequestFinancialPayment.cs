/*
 * Records a payment against a receivable by id. Unset, it is dated at construction, has an amount
 * of 0 and uses "Cash".
 */
namespace Belnero.Shared.Request.Finance
{
	public sealed class RequestFinancialPayment
	{
		public long ReceivableId { get; set; }
		public DateTime PaidAt { get; set; } = DateTime.UtcNow;
		public decimal Amount { get; set; }
		public string Method { get; set; } = "Cash";
		public string? Reference { get; set; }
		public string? Notes { get; set; }
	}
}
