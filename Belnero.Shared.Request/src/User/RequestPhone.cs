namespace Belnero.Shared.Request.User;

public class RequestPhone
{
    public long Id { get; set; }
    public string? Number { get; set; }
    public string? Extension { get; set; }
}
