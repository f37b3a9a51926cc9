/*
 * A lookup row with a Code, a display Name and an optional Description.
 */
namespace Belnero.Backend.Domain.Entities;

public class Status : BaseEntity
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
}
