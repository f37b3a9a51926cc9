/*
 * Links a company to an email by their ids, with a type string and an optional nested email
 * object.
 */
using Belnero.Shared.Request.User;

namespace Belnero.Shared.Request.Company
{
	public class RequestCompanyEmail
	{
		public long CompanyId { get; set; }
		public long EmailId { get; set; }
		public string EmailType { get; set; }
		public RequestEmail Email { get; set; }
	}
}
