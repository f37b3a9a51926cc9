/*
 * Company provisioning payload. Corporate and trade names default to empty, the subscription
 * fields are optional strings, and the address is an optional nested RequestAddress.
 */
using Belnero.Shared.Request.Address;

namespace Belnero.Shared.Request.Company;

public class RequestProvisionCompany
{
    public string CorporateName { get; set; } = string.Empty;
    public string TradeName { get; set; } = string.Empty;
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? Website { get; set; }
    public string? ExternalReference { get; set; }
    public string? SubscriptionStatus { get; set; }
    public string? SubscriptionProvider { get; set; }
    public string? SubscriptionProviderId { get; set; }
    public RequestAddress? Address { get; set; }
    public string? DocumentNumber { get; set; }
}
