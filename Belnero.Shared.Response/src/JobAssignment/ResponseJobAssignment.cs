namespace Belnero.Shared.Response.JobAssignment;

public class ResponseJobAssignment
{
    public long Id { get; set; }
    public long JobId { get; set; }
    public long IdUser { get; set; }
    public decimal? AgreedSalary { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public DateTimeOffset RegisterDate { get; set; }
    public bool Active { get; set; }
}
