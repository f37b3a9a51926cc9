namespace Belnero.Shared.Request.User;

public class RequestUpdateUser
{
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
}
