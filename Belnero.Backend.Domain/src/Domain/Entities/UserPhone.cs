/*
 * Join row linking a user to a phone record, with a free-text phone type.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestUserPhone))]
[MapTo(typeof(ResponseUserPhone))]
public class UserPhone
{
    public long UserId { get; set; }
    public User User { get; set; } = null!;

    public long PhoneId { get; set; }
    public Phone Phone { get; set; } = null!;

    public string PhoneType { get; set; } = null!;
}
