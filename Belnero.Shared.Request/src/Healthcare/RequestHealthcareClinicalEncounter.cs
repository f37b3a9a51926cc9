/*
 * Records a clinical encounter for a patient, optionally tied to an appointment, provider and
 * template. It holds free-text sections, a template payload as a JSON string and a signing time.
 * It starts as "Draft" with SignedAt null.
 */
namespace Belnero.Shared.Request.Healthcare
{
	public sealed class RequestHealthcareClinicalEncounter
	{
		public long Id { get; set; }
		public long PatientId { get; set; }
		public long? AppointmentId { get; set; }
		public long? ProviderUserId { get; set; }
		public long? TemplateId { get; set; }
		public DateTime EncounterDate { get; set; }
		public string EncounterType { get; set; } = "Consultation";
		public string Status { get; set; } = "Draft";
		public string? ChiefComplaint { get; set; }
		public string? Summary { get; set; }
		public string? Assessment { get; set; }
		public string? Plan { get; set; }
		public string? TemplatePayloadJson { get; set; }
		public string? PrivateNotes { get; set; }
		public DateTime? SignedAt { get; set; }
	}
}
