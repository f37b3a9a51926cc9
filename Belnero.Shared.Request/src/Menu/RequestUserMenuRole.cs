/*
 * Ties a user, a company and a menu, by id, to a role and its claims, both plain strings.
 */
namespace Belnero.Shared.Request.Menu
{
	public class RequestUserMenuRole
	{
		public long UserId { get; set; }
		public long CompanyId { get; set; }
		public long MenuId { get; set; }
		public string Role { get; set; }
		public string Claims { get; set; }
	}
}
