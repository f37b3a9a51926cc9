namespace Belnero.Shared.Request.User;

public class RequestLogin
{
    /// <summary>
    /// Both fields default to empty strings rather than null.
    /// </summary>
    public string Email { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
}
