/*
 * A versioned form for clinical encounters made up of fields; Version starts at 1, and Fields
 * starts as an empty list, so it is not null on a new instance.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class HealthcareClinicalTemplate : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Specialty { get; set; } = "General";
    public string EncounterType { get; set; } = "Consultation";
    public string? Description { get; set; }
    public int Version { get; set; } = 1;
    public bool IsDefault { get; set; }
    public List<HealthcareClinicalTemplateField> Fields { get; set; } = new();
}
