namespace Belnero.Shared.Request.User;

public class RequestUserPhone
{
    public long UserId { get; set; }
    public long PhoneId { get; set; }
    public RequestPhone? Phone { get; set; }
    public string PhoneType { get; set; } = string.Empty;
}
