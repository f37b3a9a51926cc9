/*
 * Defines a named pricing table for a company segment, with hourly rate, parts markup and default
 * discount.
 */
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestWorkshopPriceTable))]
[MapTo(typeof(ResponseWorkshopPriceTable))]
public sealed class WorkshopPriceTable : BaseEntity
{
    public long CompanyId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Segment { get; set; } = "Automoveis";
    public decimal HourlyRate { get; set; }
    /// <summary>
    /// Markup defaults to 30 percent and discount to zero.
    /// </summary>
    public decimal PartsMarkupPercent { get; set; } = 30m;
    public decimal DefaultDiscountPercent { get; set; }
    /// <summary>
    /// Marks this table as a default; setting it does not clear the flag on other tables.
    /// </summary>
    public bool IsDefault { get; set; }
}
