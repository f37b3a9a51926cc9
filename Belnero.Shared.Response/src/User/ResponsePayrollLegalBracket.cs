/*
 * One bracket row made of a lower limit, an optional upper limit, a rate, a deduction and an
 * integer Order.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponsePayrollLegalBracket
{
    public decimal LowerLimit { get; set; }
    public decimal? UpperLimit { get; set; }
    public decimal Rate { get; set; }
    public decimal Deduction { get; set; }
    public int Order { get; set; }
}
