namespace Belnero.Shared.Request.User;

public class RequestUserEmail
{
    public long UserId { get; set; }
    public long EmailId { get; set; }
    public RequestEmail? Email { get; set; }
    public string EmailType { get; set; } = string.Empty;
}
