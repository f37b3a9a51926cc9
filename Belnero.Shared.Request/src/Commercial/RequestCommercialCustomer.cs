/*
 * Commercial customer payload. Only Name is non-nullable, defaulting to empty; type, segment,
 * source and status are free text rather than fixed values.
 */
namespace Belnero.Shared.Request.Commercial;

public sealed class RequestCommercialCustomer
{
    public long Id { get; set; }
    public string? CustomerNumber { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? LegalName { get; set; }
    public string? CustomerType { get; set; }
    public string? Document { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? Website { get; set; }
    public string? Segment { get; set; }
    public string? Source { get; set; }
    public string? Status { get; set; }
    /// <summary>
    /// The address is held here as flat optional strings, unlike the nested RequestAddress used
    /// elsewhere.
    /// </summary>
    public string? AddressLine { get; set; }
    public string? City { get; set; }
    public string? State { get; set; }
    public string? ZipCode { get; set; }
    public string? Country { get; set; }
    public string? Notes { get; set; }
}
