/*
 * Records a clinical encounter for a patient, optionally linked to an appointment, a provider user
 * and a clinical template, and it starts in "Draft" status.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class HealthcareClinicalEncounter : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public long PatientId { get; set; }
    public HealthcarePatient? Patient { get; set; }
    public long? AppointmentId { get; set; }
    public HealthcareAppointment? Appointment { get; set; }
    public long? ProviderUserId { get; set; }
    public User? ProviderUser { get; set; }
    public long? TemplateId { get; set; }
    public HealthcareClinicalTemplate? Template { get; set; }
    public string EncounterType { get; set; } = "Consultation";
    /// <summary>
    /// EncounterDate has no default and holds DateTime.MinValue until it is set.
    /// </summary>
    public DateTime EncounterDate { get; set; }
    public string Status { get; set; } = "Draft";
    public string? ChiefComplaint { get; set; }
    public string? Summary { get; set; }
    public string? Assessment { get; set; }
    public string? Plan { get; set; }
    /// <summary>
    /// TemplatePayloadJson is a raw string, so this class does not check its shape; SignedAt stays
    /// null on a new encounter and is kept separate from Status.
    /// </summary>
    public string? TemplatePayloadJson { get; set; }
    public string? PrivateNotes { get; set; }
    public DateTime? SignedAt { get; set; }
}
