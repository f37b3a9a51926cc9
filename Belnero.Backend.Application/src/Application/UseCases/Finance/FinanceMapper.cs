/*
 * Converts finance entities to response DTOs with the generated mappings and derives a textual
 * payment status for receivables and payables.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.Finance;

namespace Belnero.Backend.Application.UseCases.Finance;

internal static class FinanceMapper
{
    public static ResponseFinancialServiceItem Map(FinancialServiceItem item) => item.MapToResponseFinancialServiceItem();

    /// <summary>
    /// Lines and payments are replaced with only the Active ones, so inactive rows never reach the
    /// response; the payable overload does the same.
    /// </summary>
    public static ResponseFinancialReceivable Map(FinancialReceivable item)
    {
        var response = item.MapToResponseFinancialReceivable();
        response.Lines = item.Lines.Where(x => x.Active).Select(x => x.MapToResponseFinancialReceivableLine()).ToList();
        response.Payments = item.Payments.Where(x => x.Active).Select(x => x.MapToResponseFinancialPayment()).ToList();
        return response;
    }

    public static ResponseFinancialPayable Map(FinancialPayable item)
    {
        var response = item.MapToResponseFinancialPayable();
        response.Lines = item.Lines.Where(x => x.Active).Select(x => x.MapToResponseFinancialPayableLine()).ToList();
        response.Payments = item.Payments.Where(x => x.Active).Select(x => x.MapToResponseFinancialPayablePayment()).ToList();
        return response;
    }

    public static string CalculateStatus(FinancialReceivable item) => CalculateStatus(item.TotalAmount, item.PaidAmount, item.BalanceAmount, item.DueDate);

    public static string CalculateStatus(FinancialPayable item) => CalculateStatus(item.TotalAmount, item.PaidAmount, item.BalanceAmount, item.DueDate);

    /// <summary>
    /// Order matters: Paid wins over Overdue, and Overdue wins over PartiallyPaid. For example,
    /// total 100, paid 40, balance 60 and due yesterday (UTC) gives Overdue, while the same amounts
    /// not yet due give PartiallyPaid. A total of 0 is never Paid.
    /// </summary>
    private static string CalculateStatus(decimal total, decimal paid, decimal balance, DateTime dueDate)
    {
        if (total > 0 && balance <= 0) return "Paid";
        if (dueDate.Date < DateTime.UtcNow.Date) return "Overdue";
        return paid > 0 ? "PartiallyPaid" : "Open";
    }
}
