/*
 * Catalog service with a code, name, category, segment, standard hours, complexity and source; the
 * brand, model and notes are optional.
 */
namespace Belnero.Shared.Response.Workshop;

public sealed class ResponseWorkshopService
{
    public long Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public string Segment { get; set; } = string.Empty;
    public string? Brand { get; set; }
    public string? Model { get; set; }
    /// <summary>
    /// StandardHours is a decimal, so fractional hours fit.
    /// </summary>
    public decimal StandardHours { get; set; }
    public string Complexity { get; set; } = string.Empty;
    public string Source { get; set; } = string.Empty;
    public string? Notes { get; set; }
}
