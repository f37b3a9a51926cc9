/*
 * Stores one ordered bracket of a payroll legal table with a rate and a deduction; UpperLimit is
 * nullable, so a bracket can be saved without an upper bound.
 */
namespace Belnero.Backend.Domain.Entities;

public class PayrollLegalBracket : BaseEntity
{
    public long PayrollLegalTableId { get; set; }
    public PayrollLegalTable? PayrollLegalTable { get; set; }
    
    public decimal LowerLimit { get; set; }
    public decimal? UpperLimit { get; set; }
    public decimal Rate { get; set; }
    public decimal Deduction { get; set; }
    public int Order { get; set; }
}
