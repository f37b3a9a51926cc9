/*
 * Holds a phone number and an optional extension, linked to users and companies through join
 * collections that start empty, and paired with RequestPhone and ResponsePhone by the mapping
 * attributes.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestPhone))]
[MapTo(typeof(ResponsePhone))]
public class Phone : BaseEntity
{
    public string? Number { get; set; }
    public string? Extension { get; set; }
    public ICollection<UserPhone> UserPhones { get; set; } = [];
    public ICollection<CompanyPhone> CompanyPhones { get; set; } = [];
}
