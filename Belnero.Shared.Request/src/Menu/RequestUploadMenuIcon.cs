/*
 * Wraps the uploaded icon file, which has no initializer and is null until set.
 */
using Belnero.Shared.Request.Shared;

namespace Belnero.Shared.Request.Menu
{
	public class RequestUploadMenuIcon
	{
		public IRequestUploadedFile IconFile { get; set; }
	}
}
