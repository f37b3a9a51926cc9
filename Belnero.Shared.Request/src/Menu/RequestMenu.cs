/*
 * Describes a menu item in a tree. Each item may name its parent by both id and object, and holds
 * its children and role ids in lists that start empty.
 */
namespace Belnero.Shared.Request.Menu
{
	public class RequestMenu
	{
		public long Id { get; set; }
		public string Name { get; set; }
		public string Path { get; set; }
		public string Icon { get; set; }
		public bool Active { get; set; } = true;
		public long Order { get; set; }
		public RequestMenu ParentMenu { get; set; }
		public long? ParentMenuId { get; set; }
		public ICollection<RequestMenu> Children { get; set; } = new List<RequestMenu>();
		public ICollection<long> RoleIds { get; set; } = new List<long>();
		public long? ContextVersion { get; set; }
	}
}
