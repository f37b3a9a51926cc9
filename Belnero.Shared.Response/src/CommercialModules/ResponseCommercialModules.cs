namespace Belnero.Shared.Response.CommercialModules;

public class ResponseCommercialModule
{
    public long Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string? Category { get; set; }
    public string? Icon { get; set; }
    public long DisplayOrder { get; set; }
    public bool IsCore { get; set; }
    public bool IsDefaultEnabled { get; set; }
    public bool IsPublic { get; set; }
    public bool IsFeatured { get; set; }
    public decimal MonthlyPrice { get; set; }
    public decimal AnnualPrice { get; set; }
    public bool Subscribed { get; set; }
    public string? Status { get; set; }
    public DateTimeOffset? StartsAt { get; set; }
    public DateTimeOffset? EndsAt { get; set; }
    public string? BillingCycle { get; set; }
    public decimal? Price { get; set; }
    public string? Currency { get; set; }
    public List<long> RequiredModuleIds { get; set; } = [];
}

public sealed class ResponseModuleCheckoutItem
{
    public long ModuleId { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public decimal Price { get; set; }
    public bool Required { get; set; }
}

public sealed class ResponseModuleCheckout
{
    public string BillingCycle { get; set; } = string.Empty;
    public string Currency { get; set; } = string.Empty;
    public List<ResponseModuleCheckoutItem> Items { get; set; } = [];
    public decimal Total { get; set; }
}
