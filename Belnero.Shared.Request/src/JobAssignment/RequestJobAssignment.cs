/*
 * Assigns a user to a job. StartDate defaults to the clock at construction, while EndDate and
 * AgreedSalary are optional.
 */
namespace Belnero.Shared.Request.JobAssignment
{
	public class RequestJobAssignment
	{
		public long Id { get; set; }
		public long JobId { get; set; }
		public long IdUser { get; set; }
		public decimal? AgreedSalary { get; set; }
		public DateTime StartDate { get; set; } = DateTime.UtcNow;
		public DateTime? EndDate { get; set; }
	}
}
