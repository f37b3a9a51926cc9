using Belnero.Shared.Response.Address;
using Belnero.Shared.Response.Document;
using Belnero.Shared.Response.User;

namespace Belnero.Shared.Response.Company;

public class ResponseCompany
{
    public long Id { get; set; }
    public bool Active { get; set; }
    public DateTimeOffset RegisterDate { get; set; }
    public string CorporateName { get; set; } = string.Empty;
    public string TradeName { get; set; } = string.Empty;
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? Website { get; set; }
    public string? ExternalReference { get; set; }
    public string? SubscriptionStatus { get; set; }
    public string? SubscriptionProvider { get; set; }
    public string? SubscriptionProviderId { get; set; }
    public long? IdUserOwner { get; set; }
    public ResponseUserOwner? UserOwner { get; set; }
    public long? IdAddress { get; set; }
    public ResponseAddress? Address { get; set; }
    public long? IdDocument { get; set; }
    public ResponseDocument? Document { get; set; }
}
