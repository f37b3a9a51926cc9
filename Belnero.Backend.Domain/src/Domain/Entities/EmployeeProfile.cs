namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// HR data of a user inside one company; one profile per user and company.
/// </summary>
public class EmployeeProfile : BaseEntity
{
    public long UserId { get; set; }
    public User User { get; set; } = null!;
    public long CompanyId { get; set; }
    public string? EmployeeNumber { get; set; }
    public string? EmploymentStatus { get; set; }
    public string? EmploymentType { get; set; }
    public string? WorkLocation { get; set; }
    public string? PayType { get; set; }
    public string? PaySchedule { get; set; }
    public string? OnboardingNotes { get; set; }
    public string? EmergencyContactName { get; set; }
    public string? EmergencyContactRelationship { get; set; }
    public string? EmergencyContactPhone { get; set; }
    public string? EmergencyContactEmail { get; set; }
}
