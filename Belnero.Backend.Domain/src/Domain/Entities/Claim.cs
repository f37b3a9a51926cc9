/*
 * A named claim with only the shared base fields besides Name.
 */
namespace Belnero.Backend.Domain.Entities;

public class Claim : BaseEntity
{
    public string Name { get; set; } = string.Empty;
}
