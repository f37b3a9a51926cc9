/*
 * Carries only a menu id, which reads 0 if omitted.
 */
namespace Belnero.Shared.Request.Menu
{
	public class RequestGetMenuById
	{
		public long Id { get; set; }
	}
}
