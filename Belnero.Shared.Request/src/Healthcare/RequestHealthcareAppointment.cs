/*
 * Schedules an appointment for a patient and can ask for a receivable, with an optional amount and
 * due date.
 */
namespace Belnero.Shared.Request.Healthcare
{
	public sealed class RequestHealthcareAppointment
	{
		public long Id { get; set; }
		public long PatientId { get; set; }
		public long? ProviderUserId { get; set; }
		/// <summary>
		/// Start and end have no initializer, so unset they are DateTime.MinValue, and nothing here
		/// checks that the end follows the start.
		/// </summary>
		public DateTime ScheduledStart { get; set; }
		public DateTime ScheduledEnd { get; set; }
		public string AppointmentType { get; set; } = "Consultation";
		public string Status { get; set; } = "Scheduled";
		public string? Specialty { get; set; }
		public string? LocationOrLink { get; set; }
		public string? Reason { get; set; }
		public string? Notes { get; set; }
		public decimal? ServiceAmount { get; set; }
		public bool GenerateReceivable { get; set; }
		public DateTime? ReceivableDueDate { get; set; }
	}
}
