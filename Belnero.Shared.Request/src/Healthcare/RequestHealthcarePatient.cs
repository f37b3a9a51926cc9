/*
 * Patient payload. FullName is the only non-nullable field, defaulting to empty. The contact,
 * insurance, emergency-contact and clinical fields (allergies, alerts, notes) are all optional
 * free text.
 */
namespace Belnero.Shared.Request.Healthcare;

public sealed class RequestHealthcarePatient
{
    public long Id { get; set; }
    public string FullName { get; set; } = string.Empty;
    public string? PreferredName { get; set; }
    public string? DocumentNumber { get; set; }
    public DateTime? BirthDate { get; set; }
    public string? Gender { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? InsuranceProvider { get; set; }
    public string? InsuranceNumber { get; set; }
    public string? EmergencyContactName { get; set; }
    public string? EmergencyContactPhone { get; set; }
    public string? Allergies { get; set; }
    public string? ClinicalAlerts { get; set; }
    public string? Notes { get; set; }
}
