/*
 * Join row linking a user to an email record, with a free-text email type.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestUserEmail))]
[MapTo(typeof(ResponseUserEmail))]
public class UserEmail
{
    public long UserId { get; set; }
    public User User { get; set; } = null!;

    public long EmailId { get; set; }
    public Email Email { get; set; } = null!;

    public string EmailType { get; set; } = null!;
}
