/*
 * Links a company to a phone by ids, with a phone type and the nested phone details.
 */
using Belnero.Shared.Request.User;

namespace Belnero.Shared.Request.Company
{
    public class RequestCompanyPhone
    {
        public long CompanyId { get; set; }

        public long PhoneId { get; set; }

        public string PhoneType { get; set; }
        public RequestPhone Phone { get; set; }
    }
}
