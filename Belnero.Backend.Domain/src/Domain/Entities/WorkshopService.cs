/*
 * Catalogs one workshop service by code, with category, segment, complexity and standard labor
 * hours, and can be limited to a brand or model.
 */
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestWorkshopService))]
[MapTo(typeof(ResponseWorkshopService))]
public sealed class WorkshopService : BaseEntity
{
    public long CompanyId { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Defaults are Mecanica, Automoveis, Normal and Propria.
    /// </summary>
    public string Category { get; set; } = "Mecanica";
    public string Segment { get; set; } = "Automoveis";
    /// <summary>
    /// Brand and model are optional.
    /// </summary>
    public string? Brand { get; set; }
    public string? Model { get; set; }
    public string Complexity { get; set; } = "Normal";
    /// <summary>
    /// Standard labor hours as a decimal, so fractions of an hour can be stored.
    /// </summary>
    public decimal StandardHours { get; set; }
    public string Source { get; set; } = "Propria";
    public string? Notes { get; set; }
}
