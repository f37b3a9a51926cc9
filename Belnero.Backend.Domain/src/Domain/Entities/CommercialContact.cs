/*
 * A person at a commercial customer of a company; CustomerId is nullable, so a contact can exist
 * without a customer.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class CommercialContact : BaseEntity
{
    public long CompanyId { get; set; }
    public long? CustomerId { get; set; }
    public CommercialCustomer? Customer { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? RoleTitle { get; set; }
    public string? Department { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? MobilePhone { get; set; }
    /// <summary>
    /// Channel, decision role and status are free strings that default to Email, Influencer and
    /// Active.
    /// </summary>
    public string PreferredChannel { get; set; } = "Email";
    public string DecisionRole { get; set; } = "Influencer";
    public string Status { get; set; } = "Active";
    public bool IsPrimary { get; set; }
    public string? Notes { get; set; }
}
