/*
 * Carries a company's identity, names, contact details, subscription fields and three optional
 * links, each given as a nullable id and a nested object; nothing here keeps an id and its object
 * in step.
 */
using Belnero.Shared.Request.Address;
using Belnero.Shared.Request.Document;
using Belnero.Shared.Request.User;

namespace Belnero.Shared.Request.Company
{
	public class RequestCompany
	{
		public long Id { get; set; }
		/// <summary>
		/// The two names start empty, while the contact and subscription strings have no
		/// initializer and stay null when omitted.
		/// </summary>
		public string CorporateName { get; set; } = string.Empty;
		public string TradeName { get; set; } = string.Empty;
		public DateTimeOffset RegisterDate { get; set; }
		public string Email { get; set; }
		public string Phone { get; set; }
		public string Website { get; set; }
		public bool Active { get; set; } = true;
		public string ExternalReference { get; set; }
		public string SubscriptionStatus { get; set; }
		public string SubscriptionProvider { get; set; }
		public string SubscriptionProviderId { get; set; }
		public long? IdAddress { get; set; }
		public RequestAddress Address { get; set; }
		public long? IdDocument { get; set; }
		public RequestDocument Document { get; set; }
		public long? IdUserOwner { get; set; }
		public RequestUser Owner { get; set; }
	}
}
