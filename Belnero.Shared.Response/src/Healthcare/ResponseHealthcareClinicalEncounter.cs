namespace Belnero.Shared.Response.Healthcare;

public sealed class ResponseHealthcareClinicalEncounter
{
    public long Id { get; set; }
    public long PatientId { get; set; }
    public long? AppointmentId { get; set; }
    public long? ProviderUserId { get; set; }
    public long? TemplateId { get; set; }
    public DateTime EncounterDate { get; set; }
    public string EncounterType { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string? ChiefComplaint { get; set; }
    public string? Summary { get; set; }
    public string? Assessment { get; set; }
    public string? Plan { get; set; }
    public string? TemplatePayloadJson { get; set; }
    public string? PrivateNotes { get; set; }
    public DateTime? SignedAt { get; set; }
}
