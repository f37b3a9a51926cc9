/*
 * Clinical template payload, defaulting to specialty "General", encounter type "Consultation",
 * version 1 and non-default.
 */
namespace Belnero.Shared.Request.Healthcare;

public sealed class RequestHealthcareClinicalTemplate
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Specialty { get; set; } = "General";
    public string EncounterType { get; set; } = "Consultation";
    public string? Description { get; set; }
    public int Version { get; set; } = 1;
    public bool IsDefault { get; set; }
}
