/*
 * Workshop customer with a required name and type string; the document, email, phone and notes are
 * nullable.
 */
namespace Belnero.Shared.Response.Workshop;

public sealed class ResponseWorkshopCustomer
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public string? Document { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? Notes { get; set; }
}
