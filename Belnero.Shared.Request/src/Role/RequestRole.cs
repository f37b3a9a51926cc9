/*
 * Carries a role's id and name.
 */
namespace Belnero.Shared.Request.Role
{
	public class RequestRole
	{
		public long Id { get; set; }

		public string Name { get; set; }
	}
}
