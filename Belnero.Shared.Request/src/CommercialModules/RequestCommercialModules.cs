/*
 * Request payloads for subscribing a company to one module and for checking out several modules,
 * with currency defaulting to BRL.
 */
using System.Text.Json.Serialization;

namespace Belnero.Shared.Request.CommercialModules;

public class RequestCompanyModuleSubscription
{
    public long ModuleId { get; set; }
    public string Status { get; set; } = "Active";
    public DateTimeOffset? StartsAt { get; set; }
    public DateTimeOffset? EndsAt { get; set; }
    public string BillingCycle { get; set; }
    public decimal? Price { get; set; }
    public string Currency { get; set; } = "BRL";
    public string ExternalReference { get; set; }
    public string Notes { get; set; }
    /// <summary>
    /// Defaults to true on its own, separate from the Status text.
    /// </summary>
    public bool Active { get; set; } = true;
}

public sealed class RequestModuleCheckout
{
    /// <summary>
    /// Defaults to Monthly, while the subscription's BillingCycle stays null unless set.
    /// </summary>
    public string BillingCycle { get; set; } = "Monthly";
    /// <summary>
    /// Starts as an empty list, so an untouched checkout holds zero modules instead of null.
    /// </summary>
    public IList<long> ModuleIds { get; set; } = new List<long>();
    public string Currency { get; set; } = "BRL";
    public string ExternalReference { get; set; }
    public string Notes { get; set; }
}
