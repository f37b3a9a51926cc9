/*
 * Dated legal table that holds optional table-wide amounts and its bracket rows; EffectiveTo is
 * the only nullable date.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponsePayrollLegalTable
{
    public long Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Country { get; set; } = string.Empty;
    public DateTime EffectiveFrom { get; set; }
    public DateTime? EffectiveTo { get; set; }
    public decimal? DependentDeduction { get; set; }
    public decimal? SimplifiedDiscountLimit { get; set; }
    public decimal? FixedRate { get; set; }
    public string SourceName { get; set; } = string.Empty;
    public string SourceUrl { get; set; } = string.Empty;
    public string? Notes { get; set; }
    /// <summary>
    /// Brackets starts as an empty list. The class neither sorts it by the brackets' Order values
    /// nor checks that their ranges meet.
    /// </summary>
    public IList<ResponsePayrollLegalBracket> Brackets { get; set; } = [];
}
