/*
 * Commercial contact payload. Name defaults to an empty string, CustomerId is optional, the
 * channel and role fields are free text, and IsPrimary is false unless sent.
 */
namespace Belnero.Shared.Request.Commercial;

public sealed class RequestCommercialContact
{
    public long Id { get; set; }
    public long? CustomerId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? RoleTitle { get; set; }
    public string? Department { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? MobilePhone { get; set; }
    public string? PreferredChannel { get; set; }
    public string? DecisionRole { get; set; }
    public string? Status { get; set; }
    public bool IsPrimary { get; set; }
    public string? Notes { get; set; }
}
