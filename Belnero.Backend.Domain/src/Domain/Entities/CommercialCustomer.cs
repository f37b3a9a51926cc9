/*
 * A customer of a company with its own CustomerNumber beside the Id, identity and contact data,
 * classification strings and a flat address.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class CommercialCustomer : BaseEntity
{
    public long CompanyId { get; set; }
    public Company? Company { get; set; }
    public string CustomerNumber { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? LegalName { get; set; }
    /// <summary>
    /// Type, segment, source and status are free strings that start as Company, General, Manual and
    /// Active.
    /// </summary>
    public string CustomerType { get; set; } = "Company";
    public string? Document { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? Website { get; set; }
    public string Segment { get; set; } = "General";
    public string Source { get; set; } = "Manual";
    public string Status { get; set; } = "Active";
    public string? AddressLine { get; set; }
    public string? City { get; set; }
    public string? State { get; set; }
    public string? ZipCode { get; set; }
    public string? Country { get; set; }
    public string? Notes { get; set; }
}
