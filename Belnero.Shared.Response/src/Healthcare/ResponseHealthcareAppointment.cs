namespace Belnero.Shared.Response.Healthcare;

public sealed class ResponseHealthcareAppointment
{
    public long Id { get; set; }
    public long PatientId { get; set; }
    public long? ProviderUserId { get; set; }
    public DateTime ScheduledStart { get; set; }
    public DateTime ScheduledEnd { get; set; }
    public string AppointmentType { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string? Specialty { get; set; }
    public string? LocationOrLink { get; set; }
    public string? Reason { get; set; }
    public string? Notes { get; set; }
    public decimal? ServiceAmount { get; set; }
    public bool GenerateReceivable { get; set; }
    public DateTime? ReceivableDueDate { get; set; }
    public long? FinancialReceivableId { get; set; }
}
