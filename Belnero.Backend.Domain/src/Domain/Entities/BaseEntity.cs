/*
 * Base of the stored entities: a long Id, a UTC creation time and an Active flag.
 */
namespace Belnero.Backend.Domain.Entities;

public abstract class BaseEntity
{
    public long Id { get; set; }

    public DateTimeOffset RegisterDate { get; set; } = DateTimeOffset.UtcNow;

    public bool Active { get; set; } = true;
}
