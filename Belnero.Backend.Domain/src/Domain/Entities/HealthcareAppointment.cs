/*
 * Schedules one appointment for a patient, optionally with a provider user, defaulting to a
 * "Consultation" in "Scheduled" status.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class HealthcareAppointment : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public long PatientId { get; set; }
    public HealthcarePatient? Patient { get; set; }
    public long? ProviderUserId { get; set; }
    public User? ProviderUser { get; set; }
    /// <summary>
    /// Neither time has a default, so on a new instance both hold DateTime.MinValue until they are
    /// set.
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
    /// <summary>
    /// GenerateReceivable, ReceivableDueDate and FinancialReceivableId are plain fields, and
    /// FinancialReceivableId has no navigation property here.
    /// </summary>
    public bool GenerateReceivable { get; set; }
    public DateTime? ReceivableDueDate { get; set; }
    public long? FinancialReceivableId { get; set; }
}
