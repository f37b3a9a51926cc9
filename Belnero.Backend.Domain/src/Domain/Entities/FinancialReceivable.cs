/*
 * An amount a company is owed, with its lines and payments; TotalAmount, PaidAmount and
 * BalanceAmount are three stored fields, and nothing here derives one from another.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class FinancialReceivable : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public string ReceivableNumber { get; set; } = string.Empty;
    public string SourceType { get; set; } = "Manual";
    public long? SourceId { get; set; }
    public string CustomerType { get; set; } = "Customer";
    public long? CustomerId { get; set; }
    public string CustomerName { get; set; } = string.Empty;
    public string? CustomerDocument { get; set; }
    /// <summary>
    /// Both dates default to the UTC time the object is created, so a caller that never sets them
    /// gets that moment as both issue and due date.
    /// </summary>
    public DateTime IssueDate { get; set; } = DateTime.UtcNow;
    public DateTime DueDate { get; set; } = DateTime.UtcNow;
    public string Description { get; set; } = string.Empty;
    public string Status { get; set; } = "Open";
    public string Currency { get; set; } = "BRL";
    public decimal TotalAmount { get; set; }
    public decimal PaidAmount { get; set; }
    public decimal BalanceAmount { get; set; }
    public string? PaymentTerms { get; set; }
    public string? Notes { get; set; }
    public IList<FinancialReceivableLine> Lines { get; set; } = new List<FinancialReceivableLine>();
    public IList<FinancialPayment> Payments { get; set; } = new List<FinancialPayment>();
}
