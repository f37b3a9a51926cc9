/*
 * Assigns a user to a job from StartDate, which defaults to construction time in UTC. A null
 * EndDate leaves the assignment without an end, and AgreedSalary is optional.
 */
using Belnero.Shared.Request.JobAssignment;
using Belnero.Shared.Response.JobAssignment;

namespace Belnero.Backend.Domain.Entities;

[MapFrom(typeof(RequestJobAssignment))]
[MapTo(typeof(ResponseJobAssignment))]
public class JobAssignment : BaseEntity
{
    public long JobId { get; set; }
    public Job Job { get; set; }
    public long IdUser { get; set; }
    public User User { get; set; }
    public DateTime StartDate { get; set; } = DateTime.UtcNow;
    public decimal? AgreedSalary { get; set; }
    public DateTime? EndDate { get; set; }
}
