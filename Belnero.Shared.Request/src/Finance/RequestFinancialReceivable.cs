/*
 * Shapes a receivable for a named customer, with issue and due dates taken from the clock when
 * omitted and a list of lines. Unlike the payable, it has no competence date, fiscal number, cost
 * center or category.
 */
namespace Belnero.Shared.Request.Finance
{
	public sealed class RequestFinancialReceivable
	{
		public long Id { get; set; }
		public string SourceType { get; set; } = "Manual";
		public long? SourceId { get; set; }
		public string CustomerType { get; set; } = "Customer";
		public long? CustomerId { get; set; }
		public string CustomerName { get; set; } = string.Empty;
		public string? CustomerDocument { get; set; }
		public DateTime IssueDate { get; set; } = DateTime.UtcNow;
		public DateTime DueDate { get; set; } = DateTime.UtcNow;
		public string Description { get; set; } = string.Empty;
		public string Currency { get; set; } = "BRL";
		public string? PaymentTerms { get; set; }
		public string? Notes { get; set; }
		public List<RequestFinancialReceivableLine> Lines { get; set; } = new();
	}
}
