/*
 * Stores a menu entry in a tree: ParentMenuId and ParentMenu point up, and Children holds the
 * entries below. The mapping attributes skip ParentMenu.
 */
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Response.Menu;
using System.ComponentModel.DataAnnotations.Schema;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestMenu), Ignore = [nameof(ParentMenu)])]
[MapTo(typeof(ResponseMenu), Ignore = [nameof(ParentMenu)])]
public class Menu : BaseEntity
{
    public string? Name { get; set; }
    public string? Path { get; set; }
    public string? Icon { get; set; }
    public long Order { get; set; }
    public long? ParentMenuId { get; set; }
    public long? ContextVersion { get; set; }
    /// <summary>
    /// ChildMenu is not stored; each read builds a new list from Children, keeping only entries
    /// with a ParentMenuId, so children with ids 5, 5 and null give two items.
    /// </summary>
    [NotMapped]
    public List<Menu>? ChildMenu => Children?.Where(ur => ur.ParentMenuId is not null).ToList();
    public Menu? ParentMenu { get; set; }
    public ICollection<Menu> Children { get; set; } = [];
}
