namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// A legal table (INSS, IRRF, FGTS) shared by every company, valid from EffectiveFrom on.
/// </summary>
public class PayrollLegalTable : BaseEntity
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Country { get; set; } = "BR";
    public DateTime EffectiveFrom { get; set; }
    public DateTime? EffectiveTo { get; set; }
    public decimal? DependentDeduction { get; set; }
    public decimal? SimplifiedDiscountLimit { get; set; }
    public decimal? FixedRate { get; set; }
    public string SourceName { get; set; } = string.Empty;
    public string SourceUrl { get; set; } = string.Empty;
    public string? Notes { get; set; }
    public ICollection<PayrollLegalBracket> Brackets { get; set; } = new List<PayrollLegalBracket>();
}
