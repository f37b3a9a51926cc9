namespace Belnero.Shared.Response.Finance;

public sealed class ResponseFinanceBoard
{
    public List<ResponseFinancialServiceItem> ServiceItems { get; set; } = [];
    public List<ResponseFinancialReceivable> Receivables { get; set; } = [];
    public List<ResponseFinancialPayable> Payables { get; set; } = [];
    public decimal ReceivableOpenAmount { get; set; }
    public decimal ReceivableOverdueAmount { get; set; }
    public decimal PayableOpenAmount { get; set; }
    public decimal PayableOverdueAmount { get; set; }
}
