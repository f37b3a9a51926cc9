/*
 * Pairs an uploaded XML file, which may be null, with the profile id it is imported under.
 */
using Belnero.Shared.Request.Shared;

namespace Belnero.Shared.Request.Fiscal
{
	public sealed class RequestImportFiscalXml
	{
		public long FiscalIntegrationProfileId { get; set; }
		public IRequestUploadedFile? XmlFile { get; set; }
	}
}
