/*
 * Holds a user owner with name, email and a GUID identifier.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestUserOwner))]
[MapTo(typeof(ResponseUserOwner))]
public class UserOwner : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public Guid UserIdentifier { get; set; }
}
