namespace Belnero.Shared.Request.User;

/// <summary>
/// POST registers a new employee; PUT updates the one named by UserIdentifier.
/// </summary>
public sealed class RequestEmployee
{
    public Guid? UserIdentifier { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public long? JobId { get; set; }
    public decimal? AgreedSalary { get; set; }
    public DateTime? StartDate { get; set; }
    public string? EmployeeNumber { get; set; }
    public string? EmploymentType { get; set; }
    public string? WorkLocation { get; set; }
    public string? OnboardingNotes { get; set; }
}
